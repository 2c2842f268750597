using System.Collections.Generic;

namespace merged
{
    /// <summary>
    /// One file record of a backup's file list: domain and path, the three times, size, mode,
    /// protection class, owner and group, its extended properties and its record id.
    /// </summary>
    public sealed class FunctionScope
    {
        public string edj;
        public string uriList;
        public uint edq;
        public uint edr;
        public uint eds;
        public long edt;
        public int edm;
        public int edu;
        public int edn;
        public int edo;
        public int edv;
        public List<ProjectDesigner> edw;
        public long edp;
    }
}
