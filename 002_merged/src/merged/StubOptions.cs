/*
 * Window class registered with Objective-C under its Register name, constructible from a native
 * handle or a nib archive, with no added behavior.
 */
using System;

using Foundation;
using AppKit;

namespace merged
{
	[Register ("SDKNagComparisonView")]
	public sealed class StubOptions : NSWindow
	{

		public StubOptions (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public StubOptions (NSCoder coder) : base (coder)
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
		
	}
}
