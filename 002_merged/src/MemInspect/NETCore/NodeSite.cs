namespace MemInspect.NETCore
{
    internal sealed class NodeSite : ActivityList
    {
        public string lockCollection;
        public string userDataList;
        public NodeSite(ComponentStream header)
        {
            // The two strings are read in order; swapping these lines swaps the fields.
            this.lockCollection = header.fqu();
            this.userDataList = header.fqu();
        }
        public override string ToString()
        {
            string text = string.Format("tw",
                this.lockCollection, this.userDataList);

            return text;
        }
    }
}
