/*
 * Presents several lists as one IList<A>, with combined indices running through the inner lists in
 * the order given to the constructor. Index-based members go through ApplyAt, which turns a
 * combined index into an inner list and a local position. Enumeration, counting, copying and
 * searching visit the inner lists in that same order. The inner lists are held by reference, so
 * changes made directly to them show up here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace merged {
	public sealed class ConditionOptions<A> : IList<A>, ICollection<A>, IEnumerable<A>, System.Collections.IEnumerable {
		private List<IList<A>> lists = new List<IList<A>> ();

		public ConditionOptions (IEnumerable<IList<A>> a)
		{
			lists.AddRange (a);
		}

		/// <summary>
		/// Wraps an action as a function so that void operations such as Insert and RemoveAt share
		/// the same index mapping.
		/// </summary>
		private void ApplyAt (int a, Action<IList<A>, int> b)
		{
			int num = ApplyAt<int> (a, (IList<A> list, int position) => {
				b (list, position);
				return 1;
			});
		}

		/// <summary>
		/// Keeps a running total of inner list counts until the index falls below it, then rebases
		/// the index into that list. Example: with counts 3 and 2 and index 4, the total 3 is
		/// passed, list 1 raises it to 5, and the local position is 4 - 5 + 2 = 1.
		/// </summary>
		private T0 ApplyAt<T0> (int a, Func<IList<A>, int, T0> b)
		{
			int num = 0;
			int num2 = lists [0].Count;
			while (a >= num2) {
				num2 += lists [++num].Count;
			}
			int num3 = a - num2 + lists [num].Count;
			return b (lists [num], num3);
		}

		public A this [int index] {
			get {
				return ApplyAt<A> (index, (IList<A> list, int position) => list [position]);
			}
			set {
				A item = ApplyAt<A> (index, (IList<A> list, int position) => list [position] = value);
			}
		}

		public int Count {
			get {
				return lists.Sum ((IList<A> list) => list.Count);
			}
		}

		public bool IsReadOnly {
			get {
				// Reports read-only as soon as any one inner list is read-only.
				return lists.Any ((IList<A> list) => list.IsReadOnly);
			}
		}

		public void Add (A item)
		{
			// New items always go to the end of the last inner list.
			lists.Last ().Add (item);
		}

		public void Clear ()
		{
			// Replaces the inner lists with one new empty list rather than emptying them, so lists
			// passed to the constructor keep their items.
			lists = new List<IList<A>> {
				new List<A> ()
			};
		}

		public bool Contains (A item)
		{
			return lists.Any ((IList<A> list) => list.Contains (item));
		}

		public void CopyTo (A[] array, int arrayIndex)
		{
			using (List<IList<A>>.Enumerator enumerator = lists.GetEnumerator ()) {
				while (enumerator.MoveNext ()) {
					IList<A> current = enumerator.Current;
					current.CopyTo (array, arrayIndex);
					// Each inner list is copied directly after the previous one.
					arrayIndex += current.Count;
				}
			}
		}

		public System.Collections.Generic.IEnumerator<A> GetEnumerator ()
		{
			return lists.SelectMany ((IList<A> list) => list).GetEnumerator ();
		}

		public int IndexOf (A item)
		{
			int num = 0;
			int num2 = -1;
			using (List<IList<A>>.Enumerator enumerator = lists.GetEnumerator ()) {
				while (enumerator.MoveNext ()) {
					IList<A> current = enumerator.Current;
					if ((num2 = current.IndexOf (item)) != -1) {
						break;
					}
					// The offset counts the items in all lists before the one holding the match,
					// which turns its local index into a combined index.
					num += current.Count;
				}
			}
			if (num2 != -1) {
				return num2 + num;
			}
			return -1;
		}

		public void Insert (int index, A item)
		{
			ApplyAt (index, (IList<A> list, int position) => list.Insert (position, item));
		}

		public bool Remove (A item)
		{
			// Any stops at the first list that removes the item, so at most one occurrence is
			// removed in total.
			return lists.Any ((IList<A> list) => list.Remove (item));
		}

		public void RemoveAt (int index)
		{
			ApplyAt (index, (IList<A> list, int position) => list.RemoveAt (position));
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
		{
			return lists.SelectMany ((IList<A> list) => list).GetEnumerator ();
		}
	}
}
