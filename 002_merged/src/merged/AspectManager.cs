/*
 * Exception type carrying a message and, optionally, the inner exception that caused it.
 */
using System;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;

namespace merged{
	public sealed class AspectManager : Exception{
		public AspectManager(string phrase) : base(phrase){}
		public AspectManager(string phrase, Exception ex) : base(phrase, ex){}
	}
}
