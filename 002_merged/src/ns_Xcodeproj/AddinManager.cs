namespace ns_Xcodeproj
{
    /// <summary>
    /// One parameter of a method in the report: its name and its type id.
    /// </summary>
    sealed class AddinManager
    {
        public AddinManager()
        {}

        public string name { get; set; }

        public int type { get; set; }
    }
}
