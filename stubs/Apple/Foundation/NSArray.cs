// Stand-in for Foundation.NSArray and NSMutableArray: an ordered list of objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObjCRuntime;

namespace Foundation
{
	[Register ("NSArray", true)]
	public partial class NSArray : NSObject, IEnumerable<NSObject>
	{
		internal readonly List<NSObject> items = new List<NSObject> ();

		public NSArray () { }
		protected NSArray (NSObjectFlag t) : base (t) { }
		protected internal NSArray (IntPtr handle) : base (handle)
		{
			if (Runtime.GetNative (handle) is IEnumerable<NSObject> native)
				items.AddRange (native);
		}
		internal NSArray (IEnumerable<NSObject> objects) { items.AddRange (objects); }

		public virtual nuint Count => (nuint) items.Count;

		public IntPtr ValueAt (nuint idx) => items [(int) idx]?.Handle ?? IntPtr.Zero;

		public T GetItem<T> (nuint index) where T : class, INativeObject => items [(int) index] as T;

		public NSObject this [nuint index] => items [(int) index];

		public static NSArray FromArray<T> (T [] items) where T : class, INativeObject => new NSArray (items.Select (i => i as NSObject));
		public static T [] FromArray<T> (NSArray weakArray) where T : NSObject
			=> weakArray?.items.Select (o => o as T ?? (o == null ? null : Runtime.GetNSObject<T> (o.Handle))).ToArray ();

		public static NSArray FromNSObjects (params NSObject [] items) => new NSArray (items);

		public static T [] ArrayFromHandle<T> (IntPtr handle) where T : class, INativeObject
		{
			if (handle == IntPtr.Zero)
				return null;
			var obj = Runtime.GetNSObject (handle) as NSArray;
			var list = obj != null ? obj.items : (Runtime.GetNative (handle) as IEnumerable<NSObject>)?.ToList () ?? new List<NSObject> ();
			return list.Select (o => o as T ?? (o == null ? null : Runtime.GetINativeObject<T> (o.Handle, false))).ToArray ();
		}

		public static T [] ArrayFromHandle<T> (IntPtr handle, Func<IntPtr, T> creator)
		{
			var obj = Runtime.GetNSObject (handle) as NSArray;
			return obj == null ? null : obj.items.Select (o => creator (o?.Handle ?? IntPtr.Zero)).ToArray ();
		}

		public bool Contains (NSObject obj) => items.Any (o => o != null && o.IsEqual (obj));

		public IEnumerator<NSObject> GetEnumerator () => items.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => items.GetEnumerator ();
	}

	[Register ("NSMutableArray", true)]
	public partial class NSMutableArray : NSArray
	{
		public NSMutableArray () { }
		protected internal NSMutableArray (IntPtr handle) : base (handle) { }

		public void Add (NSObject obj) => items.Add (obj);
		public void Insert (NSObject obj, nint index) => items.Insert ((int) index, obj);
	}
}
