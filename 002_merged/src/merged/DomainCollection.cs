/*
 * An immutable row record for a sectioned list. A row is either an entry with a title and a Source
 * of type A, or a group header that has only a title.
 */
using AppKit;
using Foundation;
using norbera.presenter;

namespace merged
{
    public sealed class DomainCollection<A>
    {
        private string title;

        private bool isGroup;

        private A source;

        public DomainCollection(string title, A source)
        {
            Title = title;
            IsGroup = false;
            Source = source;
        }

        /// <summary>
        /// The header constructor sets IsGroup true and leaves Source at default(A), so callers
        /// must check IsGroup before using Source.
        /// </summary>
        public DomainCollection(string title)
        {
            Title = title;
            IsGroup = true;
            Source = default(A);
        }

        public string Title
        {
            get
            {
                return title;
            }
            private set
            {
                title = value;
            }
        }

        public bool IsGroup
        {
            get
            {
                return isGroup;
            }
            private set
            {
                isGroup = value;
            }
        }

        public A Source
        {
            get
            {
                return source;
            }
            private set
            {
                source = value;
            }
        }
    }
}
