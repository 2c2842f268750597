namespace MemInspect.NETCore
{
    internal sealed class ProcessInfo : ActivityList
    {

        public ushort lockCollection;
        public byte kind;
        public byte userDataList;
        public string text;

        /// <summary>
        /// Same leading fields as SelectionType, but with no length prefix; the text follows
        /// directly.
        /// </summary>
        public ProcessInfo(ComponentStream header)
        {
            this.lockCollection = header.fqs();
            this.kind = header.ToggleRegistry();
            this.userDataList = header.ToggleRegistry();
            this.text = header.BuildDisk();
        }
        public override string ToString()
        {
            // The fields are passed in declaration order as format arguments 0 to 3.
            string text = string.Format("tw",
                this.lockCollection,
                this.kind,
                this.userDataList,
                this.text);

            return text;
        }
    }
}
