using System;
using AppKit;
using Foundation;

namespace test
{
	/// <summary>
	/// The registered name must match the class name used in the XIB, or the window cannot be
	/// loaded.
	/// </summary>
	[Register ("SDKResetAccount")]
	public sealed class SdkResetAccountWindow : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code
		public SdkResetAccountWindow(IntPtr handle) : base(handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public SdkResetAccountWindow (NSCoder coder) : base(coder)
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
