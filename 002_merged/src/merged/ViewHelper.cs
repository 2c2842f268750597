/*
 * A button registered under an Objective-C class name that shows the pointing-hand cursor over its
 * bounds while it is enabled and removes that cursor rect while it is disabled.
 */
namespace merged
{
	using System;

	using AppKit;
	using CoreGraphics;
	using Foundation;


	[Register("ButtonWithCursor")]
	public sealed class ViewHelper : NSButton
	{
		public ViewHelper(IntPtr handle) : base(handle)
		{
			this.Initialize();
		}

		[Export("initWithCoder:")]
		public ViewHelper(NSCoder coder) : base(coder)
		{
			this.Initialize();
		}

		public ViewHelper() : base()
		{
			this.Initialize();
		}

		private void Initialize()
		{
		}

		public override bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				// Cursor rects are rebuilt right after the state changes, so the cursor follows
				// the new Enabled value.
				base.Enabled = value;
				this.ResetCursorRects();
			}
		}

		public override void ResetCursorRects()
		{
			if (this.Enabled)
			{
				this.AddCursorRect(this.Bounds, NSCursor.PointingHandCursor);
			}
			else
			{
				this.RemoveCursorRect(this.Bounds, NSCursor.PointingHandCursor);
			}
		}
	}
}
