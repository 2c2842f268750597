// Stand-in for Foundation.NSCoder: the archive a view is read from when a nib loads it (no nibs load here).
using System;

namespace Foundation
{
	[Register ("NSCoder", true)]
	public partial class NSCoder : NSObject
	{
		public NSCoder () { }
		protected NSCoder (NSObjectFlag t) : base (t) { }
		protected internal NSCoder (IntPtr handle) : base (handle) { }
	}
}
