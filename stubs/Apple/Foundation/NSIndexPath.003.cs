// Stand-in for Foundation.NSIndexPath (with AppKit's collection view additions Item and Section): the
// members that 003_EVDANOR and its native stand-in use; a path of indexes, equal by value.
using System;
using System.Linq;

namespace Foundation
{
	public partial class NSIndexPath : NSObject
	{
		nuint [] indexes = new nuint [0];

		public static NSIndexPath FromIndexes (nuint [] indexes) => new NSIndexPath { indexes = (nuint []) indexes.Clone () };

		public static NSIndexPath FromItemSection (nint item, nint section) => FromIndexes (new [] { (nuint) section, (nuint) item });

		public nint Section => indexes.Length > 0 ? (nint) indexes [0] : 0;

		public nint Item => indexes.Length > 1 ? (nint) indexes [1] : 0;

		public nuint [] GetIndexes () => (nuint []) indexes.Clone ();

		public override bool IsEqual (NSObject anObject) => anObject is NSIndexPath other && other.indexes.SequenceEqual (indexes);

		public override int GetHashCode () => indexes.Aggregate (17, (h, i) => h * 31 + i.GetHashCode ());

		public override string Description => "{" + string.Join (", ", indexes) + "}";
	}
}
