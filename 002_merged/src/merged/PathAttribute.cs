using System.Collections.Generic;

namespace merged
{
    /// <summary>
    /// Plain data holder; fields have no defaults beyond the language's, so bpr starts null.
    /// </summary>
    public sealed class PathAttribute
    {
        public bool variableHandle;
        public bool uriList;
        public string bpp;
        public string bpq;
        public Dictionary<string, EmulatorTree> bpr;
    }
}
