// Stand-in for Foundation.NSSet and NSSet<T>: an unordered set of objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	[Register ("NSSet", true)]
	public partial class NSSet : NSObject, IEnumerable<NSObject>
	{
		internal readonly List<NSObject> items = new List<NSObject> ();

		public NSSet () { }
		protected internal NSSet (IntPtr handle) : base (handle) { }
		public NSSet (params NSObject [] objs) { foreach (var o in objs) if (!Contains (o)) items.Add (o); }

		public nuint Count => (nuint) items.Count;
		public bool Contains (NSObject obj) => items.Any (i => i.IsEqual (obj));
		public T [] ToArray<T> () where T : NSObject => items.OfType<T> ().ToArray ();
		public IEnumerator<NSObject> GetEnumerator () => items.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
	}

	[Register ("NSSet", true)]
	public partial class NSSet<TKey> : NSSet, IEnumerable<TKey> where TKey : NSObject
	{
		public NSSet () { }
		public NSSet (params TKey [] objs) : base (objs) { }
		public new TKey [] ToArray () => items.Cast<TKey> ().ToArray ();
		public new IEnumerator<TKey> GetEnumerator () => items.Cast<TKey> ().GetEnumerator ();
	}
}
