/*
 * Declares the managed NSWindow subclass that the Objective-C runtime knows as
 * DeviceBackupPassword; its constructors and AwakeFromNib only defer to the base class.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using EVDANOR;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Cryptography.X509Certificates;

namespace iBrowser.Mac
{
	[Register ("DeviceBackupPassword")]
	public sealed class CommandStream : NSWindow {
		public CommandStream (IntPtr handle) : base(handle)
		{
		}

		[Export ("initWithCoder:")]
		public CommandStream (NSCoder coder) : base(coder) {
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib ();
		}
	}
}
