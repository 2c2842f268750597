/*
 * Preferences window class registered for Objective-C and built from a native handle or an
 * archive; it adds no behavior beyond NSWindow.
 */
using System;
using System.CodeDom.Compiler;
using AppKit;
using Foundation;


namespace norbera
{
	[Register("PreferencesWindow")]
	public sealed class PreferencesWindow : NSWindow
	{
		//Created on Obj-C side.
		public PreferencesWindow(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PreferencesWindow(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
	}
}
