using System;
using Foundation;
using AppKit;
using System.Linq; using System.Collections.Specialized;
namespace merged {
	/// <summary>
	/// Registered under this Objective-C name so nib files can create the window by class name.
	/// </summary>
	[Register ("SDKAboutView")]
	public sealed class DirectoryOptions : NSWindow {
		public DirectoryOptions (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public DirectoryOptions (NSCoder coder) : base (coder)
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
	}
}
