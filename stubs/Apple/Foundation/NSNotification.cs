// Stand-in for Foundation.NSNotification.
using System;

namespace Foundation
{
	[Register ("NSNotification", true)]
	public partial class NSNotification : NSObject
	{
		public NSNotification (NSString name, NSObject obj) { Name = name; Object = obj; }
		public NSString Name { get; }
		public NSObject Object { get; }
	}
}
