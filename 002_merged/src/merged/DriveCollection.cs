using System;
using System.Collections.Generic;
using System.Linq;

namespace merged
{
    /// <summary>
    /// Picks the models of one kind out of a selection: each item goes through convert (a cast),
    /// and the ones that convert to null are dropped.
    /// </summary>
    public static class DriveCollection
    {
        public static A[] ResolveTextFile<A, T1>(IEnumerable<T1> items, Func<T1, A> convert)
        {
            return items.Select(convert).Where(item => item != null).ToArray();
        }

        /// <summary>
        /// Reads the items from source, keeps those that keep accepts, and converts them.
        /// </summary>
        public static A[] ResolveTextFile<A, T1>(Func<IEnumerable<T1>> source, Func<T1, A> convert, Func<T1, bool> keep)
        {
            return ResolveTextFile(source().Where(keep), convert);
        }
    }
}
