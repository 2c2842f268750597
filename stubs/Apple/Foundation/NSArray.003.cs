// Stand-in for Foundation.NSArray: the members that 003_EVDANOR and its native stand-in use; an
// immutable list of objects.
using System;
using System.Linq;
using ObjCRuntime;

namespace Foundation
{
	public partial class NSArray : NSObject
	{
		NSObject [] items = new NSObject [0];

		public static NSArray FromNSObjects (params NSObject [] items) => new NSArray { items = (NSObject []) items.Clone () };

		public nuint Count => (nuint) items.Length;

		/// <summary>The objects of the array behind a handle, as T; null for a nil handle.</summary>
		public static T [] ArrayFromHandle<T> (IntPtr handle) where T : class, INativeObject
		{
			if (handle == IntPtr.Zero)
				return null;
			var array = Runtime.GetNSObject (handle) as NSArray;
			return array?.items.Select (i => i as T).ToArray () ?? new T [0];
		}
	}
}
