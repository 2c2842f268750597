/*
 * A window registered to Objective-C as SDKNagComparisonView, with handle and coder constructors;
 * its AwakeFromNib only calls the base.
 */
using System;
using System.CodeDom.Compiler;
using Foundation;
using ObjCRuntime;

namespace merged
{
    [Register("SDKNagComparisonView")]
    public sealed class PartitionManager : AppKit.NSWindow
	{
		public PartitionManager(IntPtr handle)
            : base(handle)
        {
        }

		[Export("initWithCoder:")]
		public PartitionManager(NSCoder coder)
		    : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
		    base.AwakeFromNib();
		}
	}
}
