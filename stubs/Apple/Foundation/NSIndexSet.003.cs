// Stand-in for Foundation.NSIndexSet: the members that 003_EVDANOR's native stand-in uses; a sorted set of indexes.
using System;
using System.Linq;

namespace Foundation
{
	public partial class NSIndexSet : NSObject
	{
		nuint [] indexes = new nuint [0];

		public static NSIndexSet FromArray (nuint [] items) => new NSIndexSet { indexes = items.Distinct ().OrderBy (i => i).ToArray () };

		public nuint Count => (nuint) indexes.Length;

		public nuint [] ToArray () => (nuint []) indexes.Clone ();
	}
}
