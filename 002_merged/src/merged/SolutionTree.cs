/*
 * Holds two strings, an exception and a bool callback that starts as a no-op, so it can be invoked
 * before anyone assigns it.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace merged
{
    public class SolutionTree
    {
        public string urlInitialized;

        public string userDataHandle;

        public Exception childOutput;
        public Action<bool> idHandle;
        public SolutionTree()
        {
            idHandle = IgnoreResult;
        }
        private void IgnoreResult(bool result)
        {
        }
    }
}
