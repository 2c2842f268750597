// Stand-in for Foundation.NSIndexPath: a path of indexes (section, item).
using System;
using System.Linq;

namespace Foundation
{
	[Register ("NSIndexPath", true)]
	public partial class NSIndexPath : NSObject
	{
		nuint [] indexes = Array.Empty<nuint> ();

		public NSIndexPath () { }
		protected NSIndexPath (NSObjectFlag t) : base (t) { }
		protected internal NSIndexPath (IntPtr handle) : base (handle) { }

		public static NSIndexPath FromIndex (nuint index) => new NSIndexPath { indexes = new [] { index } };
		public static NSIndexPath Create (params nint [] indexes) => new NSIndexPath { indexes = indexes.Select (i => (nuint) i).ToArray () };
		public static NSIndexPath Create (params int [] indexes) => new NSIndexPath { indexes = indexes.Select (i => (nuint) i).ToArray () };
		public static NSIndexPath FromItemSection (nint item, nint section) => Create (section, item);

		public nint Length => indexes.Length;
		public nuint [] GetIndexes () => (nuint []) indexes.Clone ();

		public nint Section => indexes.Length > 0 ? (nint) indexes [0] : 0;
		public nint Item => indexes.Length > 1 ? (nint) indexes [1] : 0;

		public nint Compare (NSIndexPath other)
		{
			for (int i = 0; i < Math.Min (indexes.Length, other.indexes.Length); i++)
				if (indexes [i] != other.indexes [i])
					return indexes [i] < other.indexes [i] ? -1 : 1;
			return indexes.Length.CompareTo (other.indexes.Length);
		}

		public override bool IsEqual (NSObject anObject) => anObject is NSIndexPath p && p.indexes.SequenceEqual (indexes);
		public override int GetHashCode () => indexes.Aggregate (17, (h, i) => h * 31 + i.GetHashCode ());
		public override string Description => "{" + string.Join (", ", indexes) + "}";
	}
}
