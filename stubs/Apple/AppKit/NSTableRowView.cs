// Stand-in for AppKit.NSTableRowView and NSTableCellView: a table's row (selected, group row, background)
// and a cell view with its text field, image view and object value.
using System;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSTableRowView", true)]
	public partial class NSTableRowView : NSView
	{
		bool selected;

		public NSTableRowView () { }
		public NSTableRowView (NSCoder coder) : base (coder) { }
		protected NSTableRowView (NSObjectFlag t) : base (t) { }
		protected internal NSTableRowView (IntPtr handle) : base (handle) { }
		public NSTableRowView (CGRect frameRect) : base (frameRect) { }

		public virtual bool Selected {
			get => selected;
			set {
				selected = value;
				foreach (var cell in Subviews.OfType<NSTableCellView> ())
					cell.BackgroundStyle = value && Emphasized ? NSBackgroundStyle.Emphasized : NSBackgroundStyle.Normal;
			}
		}
		public virtual bool Emphasized { get; set; } = true;
		public virtual bool GroupRowStyle { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSTableViewSelectionHighlightStyle SelectionHighlightStyle { get; set; }
		public virtual void DrawBackground (CGRect dirtyRect) { }
	}

	[Register ("NSTableCellView", true)]
	public partial class NSTableCellView : NSView
	{
		NSTextField textField;
		NSImageView imageView;

		public NSTableCellView () { }
		public NSTableCellView (NSCoder coder) : base (coder) { }
		protected NSTableCellView (NSObjectFlag t) : base (t) { }
		protected internal NSTableCellView (IntPtr handle) : base (handle) { }
		public NSTableCellView (CGRect frameRect) : base (frameRect) { }

		public virtual NSTextField TextField {
			get => textField;
			set {
				textField = value;
				if (value != null && value.Superview != this)
					AddSubview (value);
			}
		}

		public virtual NSImageView ImageView {
			get => imageView;
			set {
				imageView = value;
				if (value != null && value.Superview != this)
					AddSubview (value);
			}
		}

		public virtual NSObject ObjectValue { get; set; }
		public virtual NSBackgroundStyle BackgroundStyle { get; set; }
	}
}
