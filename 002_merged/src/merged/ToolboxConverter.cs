/*
 * Window class registered for nib loading. It has the handle and coder constructors and adds no
 * behavior of its own beyond the base NSWindow.
 */
using System;

using Foundation;
using CoreGraphics;
using AppKit;

namespace merged
{
	[Register("UsbBackupWindow")]
	public sealed class ToolboxConverter : NSWindow
	{
        #region Constructors

		public ToolboxConverter(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
		public ToolboxConverter(NSCoder coder) : base(coder)
        {
        }

        #endregion

		#region Xcode

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}

		void Initialize()
		{
		}

		#endregion
	}
}
