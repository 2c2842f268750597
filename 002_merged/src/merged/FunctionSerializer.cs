/*
 * An NSWindow subclass registered under a fixed Objective-C name so a XIB can create it. It adds
 * nothing beyond the base calls.
 */
using System;
using Foundation;

namespace merged
{
	[Register("BackupPermissions")]
	public sealed class FunctionSerializer : AppKit.NSWindow
	{
		#region Constructor
		public FunctionSerializer(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public FunctionSerializer(Foundation.NSCoder coder) : base(coder)
		{
		}

		#endregion


		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}

		void ReleaseDesignerOutlets()
		{
		}
	}
}
