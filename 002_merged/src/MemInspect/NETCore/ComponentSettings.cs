namespace MemInspect.NETCore
{
    internal sealed class ComponentSettings : ActivityList
    {
        public string lockCollection;
        public string userDataList;
        public string cancelHandle;
        public ComponentSettings(ComponentStream header)
        {
            // The three strings are read in stream order, so reordering these lines changes which
            // field gets which value.
            this.lockCollection = header.BuildDisk();
            this.userDataList = header.BuildDisk();
            this.cancelHandle = header.BuildDisk();
        }
        public override string ToString()
        {
            // The fields are passed in declaration order as format arguments 0, 1 and 2.
            string text = string.Format("tw",
                this.lockCollection,
                this.userDataList,
                this.cancelHandle);

            return text;
        }
    }
}
