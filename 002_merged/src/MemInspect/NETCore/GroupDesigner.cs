namespace MemInspect.NETCore
{
    internal sealed class GroupDesigner : ActivityList
    {
        public string lockCollection;
        public GroupDesigner(ComponentStream header)
        {
            // Holds one string read by fqu.
            this.lockCollection = header.fqu();
        }
        public override string ToString()
        {
            // Returns the stored string as is, with no formatting.
            return this.lockCollection;
        }
    }
}
