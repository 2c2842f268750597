namespace MemInspect.NETCore
{
    internal sealed class DiskContext : ActivityList
    {
        public string lockCollection;
        public string userDataList;
        public DiskContext(ComponentStream header)
        {
            // The two strings are read in stream order; swapping these lines swaps the fields.
            this.lockCollection = header.BuildDisk();
            this.userDataList = header.BuildDisk();
        }
        public override string ToString()
        {
            string text = string.Format("tw",
                this.lockCollection, this.userDataList);

            return text;
        }
    }
}
