/*
 * Data holders; NodeStack pairs two delegates over an object, returning an IEnumerable and a long.
 */
using System;
using System.Collections;

namespace merged
{
    class ActionContext
    {
        public string lockCollection;
        public string userDataList ;
        public NodeStack eut;
    }

    sealed class NodeStack
    {
        public Func<object, IEnumerable> lockCollection;
        public Func<object, long> euu;
    }
}
