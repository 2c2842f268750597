/*
 * Exception thrown by the dictionary lookup helpers when a dictionary is null or holds a value of
 * unsupported type.
 */
using System;


using System.Runtime.Serialization;


namespace merged{
    public sealed class ReferenceLayout: Exception{
        public ReferenceLayout(string phrase):base(phrase){}
        public ReferenceLayout():base(){}
        public ReferenceLayout(string phrase, Exception ex):base(phrase, ex){}
        public ReferenceLayout(SerializationInfo info, StreamingContext context):base(info, context){

        }
    }
}
