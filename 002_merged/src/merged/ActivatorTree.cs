/*
 * A window subclass registered under an Objective-C class name that can be built from a native
 * handle or decoded from a nib.
 */
namespace merged
{
	using System;

	using AppKit;
	using Foundation;


	[Register("SDKCreateAccount")]
	public sealed class ActivatorTree : NSWindow
	{
		public ActivatorTree(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ActivatorTree(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
	}
}
