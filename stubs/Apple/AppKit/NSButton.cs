// Stand-in for AppKit.NSButton: title, image, state and type live in its button cell; PerformClick changes a
// switch's or radio button's state, raises Activated and sends the action.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSButton", true)]
	public partial class NSButton : NSControl
	{
		public NSButton () { }
		public NSButton (NSCoder coder) : base (coder) { }
		protected NSButton (NSObjectFlag t) : base (t) { }
		protected internal NSButton (IntPtr handle) : base (handle) { }
		public NSButton (CGRect frameRect) : base (frameRect) { }

		internal override NSCell CreateCell () => new NSButtonCell ();

		NSButtonCell ButtonCell => Cell as NSButtonCell ?? (NSButtonCell) (Cell = new NSButtonCell ());

		public virtual string Title { get => ButtonCell.Title; set => ButtonCell.Title = value; }
		public virtual NSAttributedString AttributedTitle { get => ButtonCell.AttributedTitle; set => ButtonCell.AttributedTitle = value; }
		public virtual string AlternateTitle { get => ButtonCell.AlternateTitle; set => ButtonCell.AlternateTitle = value; }
		public virtual NSImage Image { get => ButtonCell.Image; set => ButtonCell.Image = value; }
		public virtual NSImage AlternateImage { get => ButtonCell.AlternateImage; set => ButtonCell.AlternateImage = value; }
		public virtual NSCellImagePosition ImagePosition { get => ButtonCell.ImagePosition; set => ButtonCell.ImagePosition = value; }
		public virtual NSCellStateValue State { get => ButtonCell.State; set => ButtonCell.State = value; }
		public virtual string KeyEquivalent { get => ButtonCell.KeyEquivalent; set => ButtonCell.KeyEquivalent = value; }
		public virtual NSEventModifierMask KeyEquivalentModifierMask { get; set; }
		public virtual NSBezelStyle BezelStyle { get => ButtonCell.BezelStyle; set => ButtonCell.BezelStyle = value; }
		public virtual bool Bordered { get => ButtonCell.Bordered; set => ButtonCell.Bordered = value; }
		public virtual bool Transparent { get; set; }
		public virtual bool ShowsBorderOnlyWhileMouseInside { get => ButtonCell.ShowsBorderOnlyWhileMouseInside; set => ButtonCell.ShowsBorderOnlyWhileMouseInside = value; }
		public virtual NSColor ContentTintColor { get; set; }
		public virtual string Sound { get; set; }
		public virtual void SetButtonType (NSButtonType aType) => ButtonCell.SetButtonType (aType);

		public override string StringValue { get => base.StringValue; set => base.StringValue = value; }
		public override nint IntegerValue { get => (nint) (long) State; set => State = (NSCellStateValue) (long) value; }
		public override int IntValue { get => (int) State; set => State = (NSCellStateValue) value; }

		public override void PerformClick (NSObject sender)
		{
			if (Enabled && !Hidden)
				ButtonCell.PerformClick (sender);
		}

		public override void MouseDown (NSEvent theEvent) => PerformClick (this);

		public override CoreGraphics.CGSize IntrinsicContentSize {
			get {
				var font = Font ?? NSFont.SystemFontOfSize (NSFont.SystemFontSize);
				return new CGSize ((Title ?? string.Empty).Length * font.PointSize * 0.5 + 24, font.PointSize * 1.2 + 8);
			}
		}

		public override void SizeToFit () => SetFrameSize (IntrinsicContentSize);
	}
}
