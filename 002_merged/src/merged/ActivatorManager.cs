using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace merged
{
    /// <summary>
    /// Presents several lists as one list, indexed in the order of the lists passed in. At least
    /// one inner list is needed, since indexing reads lists[0] and Add uses the last list.
    /// </summary>
    public sealed class ActivatorManager<A> : IList<A>
    {
        List<IList<A>> lists = new List<IList<A>>();

        public ActivatorManager(IEnumerable<IList<A>> collection)
        {
            lists.AddRange(collection);
        }

        void Apply(int a, Action<IList<A>, int> b)
        {
            Apply(a, (list, i) =>
            {
                b(list, i);
                return 1;
            });
        }

        /// <summary>
        /// Maps a combined index to an inner list and a local index. With list sizes 3 and 4, index
        /// 5 moves past the first list (c becomes 7), so d = (5 - 7) + 4 = 2. An index at or past
        /// Count runs off the end of lists.
        /// </summary>
        T Apply<T>(int a, Func<IList<A>, int, T> b)
        {
            var i = 0;
            var c = lists[0].Count;
            while (a >= c) c += lists[++i].Count;
            var d = (a - c) + lists[i].Count;
            return b(lists[i], d);
        }

        public A this[int index]
        {
            get { return Apply(index, (list, i) => list[i]); }
            set { Apply(index, (list, i) => list[i] = value); }
        }

        public int Count
        {
            get { return lists.Sum(list => list.Count); }
        }

        public bool IsReadOnly
        {
            get { return lists.Any(list => list.IsReadOnly); }
        }

        public void Add(A item)
        {
            // New items always go to the last inner list.
            lists.Last().Add(item);
        }

        public void Clear()
        {
            // Leaves one empty list rather than none, so that Add and indexing still have a list
            // to use.
            lists = new List<IList<A>>(new[] { new List<A>() });
        }

        public bool Contains(A item)
        {
            return lists.Any(list => list.Contains(item));
        }

        public void CopyTo(A[] array, int arrayIndex)
        {
            foreach (IList<A> list in lists)
            {
                list.CopyTo(array, arrayIndex);
                arrayIndex += list.Count;
            }
        }

        public IEnumerator<A> GetEnumerator()
        {
            return lists.SelectMany(list => list).GetEnumerator();
        }

        public int IndexOf(A item)
        {
            var i = 0;
            var j = -1;

            foreach (IList<A> list in lists)
            {
                // The first match wins. Its local index is offset by the sizes of the lists before
                // it.
                if ((j = list.IndexOf(item)) != -1)
                    break;

                i += list.Count;
            }

            return j != -1 ? j + i : -1;
        }

        public void Insert(int index, A item)
        {
            Apply(index, (list, i) => list.Insert(i, item));
        }

        public bool Remove(A item)
        {
            // Any stops at the first list that removes the item, so at most one occurrence is
            // removed.
            return lists.Any(list => list.Remove(item));
        }

        public void RemoveAt(int index)
        {
            Apply(index, (list, i) => list.RemoveAt(i));
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return lists.SelectMany(list => list).GetEnumerator();
        }
    }
}
