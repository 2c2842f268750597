using System.Collections.Generic;

namespace merged
{
    /// <summary>
    /// Duplicate keys are allowed, and pairs keep their insertion order.
    /// </summary>
    sealed class BookmarkSite<A, T1> : List<KeyValuePair<A, T1>>
    {
        public BookmarkSite()
        {
        }
        public void IncreaseFile(A a, T1 b)
        {
            Add(new KeyValuePair<A, T1>(a, b));
        }
    }
}
