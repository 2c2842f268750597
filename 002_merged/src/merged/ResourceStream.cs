/*
 * Passes a message and optional inner exception to its PluginProvider base.
 */
using System;


namespace merged{
    public sealed class ResourceStream: PluginProvider{
        public ResourceStream(String phrase):base(phrase){}
        public ResourceStream(String phrase,Exception ex):base(phrase,ex){}
    }
}
