/*
 * Window class registered with Objective-C as DeviceBackupPassword, so nib loading can create it;
 * both constructors only forward to NSWindow.
 */
using System;
using Foundation;
using AppKit;

namespace merged
{
	[Register ("DeviceBackupPassword")]
	public sealed class FileHelper : NSWindow
	{

		public FileHelper (IntPtr handle) : base(handle)
		{

        }

		[Export ("initWithCoder:")]
		public FileHelper (NSCoder coder) : base(coder)
		{
		}
		
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

        }

    }
}
