// Stand-in for Foundation.NSIndexSet and NSMutableIndexSet: a sorted set of indexes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	[Register ("NSIndexSet", true)]
	public partial class NSIndexSet : NSObject, IEnumerable<nuint>
	{
		internal readonly SortedSet<nuint> set = new SortedSet<nuint> ();

		public NSIndexSet () { }
		protected NSIndexSet (NSObjectFlag t) : base (t) { }
		protected internal NSIndexSet (IntPtr handle) : base (handle) { }
		public NSIndexSet (nuint value) { set.Add (value); }
		public NSIndexSet (int value) { set.Add ((nuint) value); }
		public NSIndexSet (long value) { set.Add ((nuint) value); }
		public NSIndexSet (NSIndexSet other) { set.UnionWith (other.set); }

		public static NSIndexSet FromIndex (nint index) => new NSIndexSet ((nuint) index);
		public static NSIndexSet FromArray (nuint [] items) { var s = new NSIndexSet (); s.set.UnionWith (items); return s; }
		public static NSIndexSet FromArray (nint [] items) => FromArray (items.Select (i => (nuint) i).ToArray ());
		public static NSIndexSet FromArray (int [] items) => FromArray (items.Select (i => (nuint) i).ToArray ());
		public static NSIndexSet FromNSRange (NSRange indexRange)
		{
			var s = new NSIndexSet ();
			for (nint i = 0; i < indexRange.Length; i++)
				s.set.Add ((nuint) (indexRange.Location + i));
			return s;
		}

		public nuint Count => (nuint) set.Count;
		public nuint LastIndex => set.Count == 0 ? nuint.MaxValue : set.Max;
		public bool Contains (nuint index) => set.Contains (index);
		public bool Contains (nint index) => set.Contains ((nuint) index);
		public bool Contains (NSIndexSet indexes) => set.IsSupersetOf (indexes.set);
		public nuint [] ToArray () => set.ToArray ();

		public IEnumerator<nuint> GetEnumerator () => set.ToList ().GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
		public override bool IsEqual (NSObject anObject) => anObject is NSIndexSet s && s.set.SetEquals (set);
		public override string Description => "[" + string.Join (", ", set) + "]";
	}

	[Register ("NSMutableIndexSet", true)]
	public partial class NSMutableIndexSet : NSIndexSet
	{
		public NSMutableIndexSet () { }
		protected internal NSMutableIndexSet (IntPtr handle) : base (handle) { }
		public NSMutableIndexSet (nuint index) : base (index) { }
		public NSMutableIndexSet (int index) : base (index) { }
		public NSMutableIndexSet (long index) : base (index) { }
		public NSMutableIndexSet (NSIndexSet other) : base (other) { }

		public void Add (nuint index) => set.Add (index);
		public void Add (NSIndexSet other) => set.UnionWith (other.set);
		public void Remove (nuint index) => set.Remove (index);
		public void Remove (NSIndexSet other) => set.ExceptWith (other.set);
		public void Clear () => set.Clear ();
	}
}
