/*
 * Pairs a display title with an item. The title-only constructor marks a group header whose Source
 * is the default value, and the other constructor makes an ordinary entry carrying its source.
 */
namespace merged
{
    public sealed class GroupHelper<A>
    {
        public string Title { get; private set; }
        public bool IsGroup { get; private set; }
        public A Source { get; private set; }

        public GroupHelper (string title, A source)
        {
            Title = title;
            IsGroup = false;
            Source = source;
        }

        public GroupHelper (string title)
        {
            Title = title;
            IsGroup = true;
            Source = default (A);
        }
    }
}
