/*
 * Window class exposed to Objective-C under its Register name, built from a native handle or a nib
 * archive; it adds no behavior.
 */
using System;

using Foundation;
using AppKit;

namespace merged
{
	[Register ("SDKResetAccount")]
	public sealed class ClientLoader : NSWindow
	{

		public ClientLoader (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public ClientLoader (NSCoder coder) : base (coder)
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
	}
}
