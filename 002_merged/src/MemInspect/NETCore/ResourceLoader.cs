namespace MemInspect.NETCore
{
    internal sealed class ResourceLoader : ActivityList
    {
        public string lockCollection;
        public ResourceLoader(ComponentStream header)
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
