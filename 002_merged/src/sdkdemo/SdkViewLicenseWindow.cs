using System;
using AppKit;
using Foundation;

namespace sdkdemo
{
	/// <summary>
	/// The registered name must match the class name used in the XIB, or the window cannot be
	/// loaded.
	/// </summary>
	[Register ("SDKViewLicense")]
	public sealed class SdkViewLicenseWindow : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code
		public SdkViewLicenseWindow(IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public SdkViewLicenseWindow (NSCoder coder) : base (coder)
		{
		}

		/// <summary>
		/// Extra setup after the XIB has loaded goes here, after the base call.
		/// </summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
		
		#endregion
	}
}
