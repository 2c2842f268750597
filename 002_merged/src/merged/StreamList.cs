/*
 * Window class registered with the Objective-C runtime so a nib can create it; it adds no
 * behavior.
 */
using System;
using AppKit;
using Foundation;

namespace merged
{
	[Register("PreferencesWindow")]
	public sealed class StreamList : NSWindow
	{
		public StreamList(IntPtr ptr) : base(ptr)
		{
		}

		[Export("initWithCoder:")]
		public StreamList(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
	}
}
