// Stand-in for Foundation.NSSortDescriptor: a key to sort by and its direction.
using System;

namespace Foundation
{
	[Register ("NSSortDescriptor", true)]
	public partial class NSSortDescriptor : NSObject
	{
		protected internal NSSortDescriptor (IntPtr handle) : base (handle) { }
		public NSSortDescriptor (string key, bool ascending) { Key = key; Ascending = ascending; }
		public NSSortDescriptor (string key, bool ascending, ObjCRuntime.Selector selector) : this (key, ascending) { Selector = selector; }

		public string Key { get; }
		public bool Ascending { get; }
		public ObjCRuntime.Selector Selector { get; }
	}
}
