/*
 * Presents several lists as one concatenated list without copying them: flat indexes run through
 * the first part, then the second, and so on. Indexed members turn a flat index into a part and a
 * position within it through ApplyAt. The other members loop over the parts in order. Reads and
 * writes go straight to the part lists, so other holders of those lists see the changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace merged
{
	public sealed class ViewEditor<A> : System.Collections.Generic.IList<A>, System.Collections.Generic.ICollection<A>, System.Collections.Generic.IEnumerable<A>, System.Collections.IEnumerable
	{
		private System.Collections.Generic.List<System.Collections.Generic.IList<A>> lists = new System.Collections.Generic.List<System.Collections.Generic.IList<A>>();
		public ViewEditor(System.Collections.Generic.IEnumerable<System.Collections.Generic.IList<A>> parts)
		{
			lists.AddRange(parts);
		}
		/// <summary>
		/// Wraps the action in a function with a throwaway result so the void operations can reuse
		/// the generic lookup.
		/// </summary>
		private void ApplyAt(int index, System.Action<System.Collections.Generic.IList<A>, int> action)
		{
			this.ApplyAt<int>(index, (list, position) =>
			{
				action.Invoke(list, position);
				return 1;
			});
		}
		/// <summary>
		/// Adds part counts into end until end passes index, then steps back into that part.
		/// Example: with parts of sizes 2 and 3 and index 3, end goes 2 then 5, listIndex becomes
		/// 1, and position is 3 - 5 + 3 = 1. There must be at least one part.
		/// </summary>
		private T0 ApplyAt<T0>(int index, System.Func<System.Collections.Generic.IList<A>, int, T0> func)
		{
			int listIndex = 0;
			int end = lists[0].Count;
			while (index >= end)
			{
				end += lists[listIndex = listIndex + 1].Count;
			}
			int position = index - end + lists[listIndex].Count;
			return func.Invoke(lists[listIndex], position);
		}
		public A this[int index]
		{
			get
			{
				return this.ApplyAt<A>(index, (list, position) => list[position]);
			}
			set
			{
				this.ApplyAt<A>(index, (list, position) => list[position] = value);
			}
		}
		public int Count
		{
			get
			{
				return System.Linq.Enumerable.Sum<System.Collections.Generic.IList<A>>(lists, list => list.Count);
			}
		}
		public bool IsReadOnly
		{
			get
			{
				// The whole view reports read-only as soon as any single part does.
				return System.Linq.Enumerable.Any<System.Collections.Generic.IList<A>>(lists, list => list.IsReadOnly);
			}
		}
		public void Add(A item)
		{
			// Appending to the last part gives the new item the highest flat index.
			System.Linq.Enumerable.Last<System.Collections.Generic.IList<A>>(lists).Add(item);
		}
		public void Clear()
		{
			// Swaps in one empty part instead of clearing the existing lists, so those lists keep
			// their items and Add still has a last part.
			lists = new System.Collections.Generic.List<System.Collections.Generic.IList<A>>
			{new System.Collections.Generic.List<A>()};
		}
		public bool Contains(A item)
		{
			return System.Linq.Enumerable.Any<System.Collections.Generic.IList<A>>(lists, list => list.Contains(item));
		}
		public void CopyTo(A[] array, int arrayIndex)
		{
			foreach (System.Collections.Generic.IList<A> current in lists)
			{
				current.CopyTo(array, arrayIndex);
				// Advancing by each part's count places the parts back to back in the array.
				arrayIndex += current.Count;
			}
		}
		public System.Collections.Generic.IEnumerator<A> GetEnumerator()
		{
			return System.Linq.Enumerable.SelectMany<System.Collections.Generic.IList<A>, A>(lists, list => list).GetEnumerator();
		}
		public int IndexOf(A item)
		{
			int offset = 0;
			int found = -1;
			foreach (System.Collections.Generic.IList<A> current in lists)
			{
				if ((found = current.IndexOf(item)) != -1)
				{
					break;
				}
				// The offset adds up the sizes of the skipped parts, so a match at position 1 in a
				// part that follows a 4-item part returns 5.
				offset += current.Count;
			}
			if (found != -1)
			{
				return found + offset;
			}
			return -1;
		}
		public void Insert(int index, A item)
		{
			this.ApplyAt(index, (list, position) => list.Insert(position, item));
		}
		public bool Remove(A item)
		{
			// Any stops at the first part whose Remove succeeds, so only the first match in flat
			// order is removed.
			return System.Linq.Enumerable.Any<System.Collections.Generic.IList<A>>(lists, list => list.Remove(item));
		}
		public void RemoveAt(int index)
		{
			this.ApplyAt(index, (list, position) => list.RemoveAt(position));
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return System.Linq.Enumerable.SelectMany<System.Collections.Generic.IList<A>, A>(lists, list => list).GetEnumerator();
		}
	}
}
