using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace merged
{
	/// <summary>
	/// Read-only dictionary whose values are factories run on every read, so two reads of one key
	/// may differ and may repeat side effects.
	/// </summary>
	sealed class PcitureStack<A, T1> : IDictionary<A, T1>, ICollection<KeyValuePair<A, T1>>, IEnumerable<KeyValuePair<A, T1>>, IEnumerable
	{
		private readonly IDictionary<A, Func<T1>> nextLine = new Dictionary<A, Func<T1>>();

		public PcitureStack()
		{
		}

		/// <summary>
		/// The only way to populate it. A duplicate key throws from the inner Dictionary.Add.
		/// </summary>
		public void SplitCommand(A a, Func<T1> b)
		{
			nextLine.Add(a, b);
		}

		public T1 this[A key]
		{
			get
			{
				// A missing key throws KeyNotFoundException before any factory runs.
				return nextLine[key]();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public int Count
		{
			get
			{
				return nextLine.Count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return true;
			}
		}

		public ICollection<A> Keys {
			get {
				return nextLine.Keys;
			}
		}

		public ICollection<T1> Values
		{
			get {
				// Runs every factory and copies the results; the list does not track later
				// changes.
				return nextLine.Values.Select(a => a()).ToList();
			}
		}

		public void Add(KeyValuePair<A, T1> item)
		{
			throw new NotSupportedException();
		}

		public void Add(A key, T1 value)
		{
			throw new NotSupportedException();
		}

		public void Clear()
		{
			throw new NotSupportedException();
		}

		public bool Contains(KeyValuePair<A, T1> item)
		{
			// Only the key is compared; the value is neither computed nor checked.
			return nextLine.ContainsKey(item.Key);
		}

		public bool ContainsKey(A key)
		{
			return nextLine.ContainsKey(key);
		}

		/// <summary>
		/// Never throws: a null array or negative index is ignored, and items past the end are
		/// dropped.
		/// </summary>
		public void CopyTo(KeyValuePair<A, T1>[] array, int arrayIndex)
		{
			if (array == null || arrayIndex < 0)
				return;

			foreach (var item in this)
			{
				if (arrayIndex >= array.Length)
					break;
				array[arrayIndex++] = item;
			}
		}

		public IEnumerator<KeyValuePair<A, T1>> GetEnumerator()
		{
			// Values are produced as the enumeration advances, not captured in advance.
			return nextLine.Select(a => new KeyValuePair<A, T1>(a.Key, a.Value())).GetEnumerator();
		}

		public bool Remove(KeyValuePair<A, T1> item)
		{
			throw new NotSupportedException();
		}

		public bool Remove(A key)
		{
			throw new NotSupportedException();
		}

		public bool TryGetValue(A key, out T1 value)
		{
			Func<T1> f;

			if (nextLine.TryGetValue(key, out f))
			{
				value = f();
				return true;
			}
			else
			{
				value = default(T1);
				return false;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
