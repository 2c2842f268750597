/*
 * A custom AppKit view, registered with Objective-C under a different name, that shows one
 * LineOptions item as a text label beside an icon. CopyAddin writes into the outlets connected
 * from the interface file, so it can run only after those outlets are set.
 */
using System;
using Foundation;
using AppKit;

namespace merged
{
	[Register("PreviewTabListItem")]
	public sealed class AddinStream : global::AppKit.NSView
	{
		[Outlet]
		private global::AppKit.NSTextField lcfText { get; set; }

		[Outlet]
		private global::AppKit.NSImageView ivIcon { get; set; }

		[Outlet]
		private global::AppKit.NSLayoutConstraint ivWidth { get; set; }

		[Outlet]
		private global::AppKit.NSLayoutConstraint ivHeight { get; set; }

		public AddinStream(IntPtr handle)
			: base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public AddinStream(NSCoder coder)
			: base(coder)
		{
			Initialize();
		}

		public AddinStream()
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}

		public void CopyAddin(LineOptions item)
		{
			lcfText.StringValue = item.activeQuery;
			// The label uses the normal text colour when qk is set and the dimmed disabled colour
			// when it is null.
			lcfText.TextColor = ((item.qk != null) ? NSColor.ControlText : NSColor.DisabledControlText);
			ivIcon.Image = item.ql;
			// Both icon constraints get the same value, so the icon is always a 24 by 24 square,
			// whatever image it shows.
			global::AppKit.NSLayoutConstraint width = ivWidth;
			nfloat size = 24f;
			ivHeight.Constant = size;
			width.Constant = size;
		}

		private void ReleaseDesignerOutlets()
		{
		}
	}
}
