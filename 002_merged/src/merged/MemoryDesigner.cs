/*
 * Base for an IconType entry that holds a data payload which only the constructor sets, and a
 * group name that the constructor takes from the first character of the title.
 */
namespace merged
{
    public abstract class MemoryDesigner<A> : IconType, StubCollection
    {
        #region Properties
        A source;
        public A Source
        {
            get { return source; }
            private set { source = value; }
        }

        string groupName;
        public string GroupName
        {
            get { return groupName; }
            set
            {
                groupName = value;
                // Every assignment also passes a value from MenuScope to the inherited
                // ResolveTextFile.
                ResolveTextFile(MenuScope.ResolveTextFile(43337));
            }
        }
        #endregion

        protected MemoryDesigner(int index, string title, A data)
            : base(index, title)
        {
            Source = data;
            // A null or empty title leaves GroupName unset, so the setter's call does not run.
            if (!string.IsNullOrEmpty(Title)) GroupName = Title.Substring(0, 1);
        }
    }
}
