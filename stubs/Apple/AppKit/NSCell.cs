// Stand-in for AppKit.NSCell, NSActionCell, NSTextFieldCell and NSButtonCell: a cell keeps the value,
// title, state and font that its control shows; a button cell raises Activated when it is performed.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Register ("NSCell", true)]
	public partial class NSCell : NSObject
	{
		NSObject objectValue;

		public NSCell () { }
		public NSCell (NSCoder coder) : base (NSObjectFlag.Empty) { }
		protected NSCell (NSObjectFlag t) : base (t) { }
		protected internal NSCell (IntPtr handle) : base (handle) { }
		public NSCell (string aString) { StringValue = aString; }
		public NSCell (NSImage image) { Image = image; }

		public virtual NSView ControlView { get; set; }
		public virtual NSObject ObjectValue { get => objectValue; set => objectValue = value; }
		public virtual string StringValue {
			get => ObjectValue is NSAttributedString a ? a.Value : ObjectValue?.ToString () ?? string.Empty;
			set => ObjectValue = new NSString (value ?? string.Empty);
		}
		public virtual NSAttributedString AttributedStringValue {
			get => ObjectValue as NSAttributedString ?? new NSAttributedString (StringValue);
			set => ObjectValue = value;
		}
		public virtual int IntValue { get => int.TryParse (StringValue, out var v) ? v : (int) DoubleValue; set => StringValue = value.ToString (); }
		public virtual nint IntegerValue { get => IntValue; set => StringValue = value.ToString (); }
		public virtual double DoubleValue {
			get => double.TryParse (StringValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : 0;
			set => StringValue = value.ToString (System.Globalization.CultureInfo.InvariantCulture);
		}
		public virtual float FloatValue { get => (float) DoubleValue; set => DoubleValue = value; }
		public virtual string Title { get => StringValue; set => StringValue = value; }
		public virtual NSCellStateValue State { get; set; }
		public virtual nint Tag { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public virtual bool Editable { get; set; }
		public virtual bool Selectable { get; set; }
		public virtual bool Bordered { get; set; }
		public virtual bool Bezeled { get; set; }
		public virtual bool Highlighted { get; set; }
		public virtual bool Wraps { get; set; }
		public virtual bool TruncatesLastVisibleLine { get; set; }
		public virtual bool UsesSingleLineMode { get; set; }
		NSFont font;
		public virtual NSFont Font { get => font ?? (font = NSFont.SystemFontOfSize (NSFont.SystemFontSize)); set => font = value; }
		public virtual NSTextAlignment Alignment { get; set; }
		public virtual NSLineBreakMode LineBreakMode { get; set; }
		public virtual NSImage Image { get; set; }
		public virtual NSControlSize ControlSize { get; set; }
		public virtual NSBackgroundStyle BackgroundStyle { get; set; }
		public virtual NSObject RepresentedObject { get; set; }
		public virtual NSMenu Menu { get; set; }
		public virtual Selector Action { get; set; }
		public virtual NSObject Target { get; set; }

		public virtual CGSize CellSize => CellSizeForBounds (new CGRect (0, 0, nfloat.MaxValue, nfloat.MaxValue));
		public virtual CGSize CellSizeForBounds (CGRect bounds)
		{
			var size = AttributedStringValue.Size;
			if (Font != null && AttributedStringValue.Length > 0)
				size = new CGSize (StringValue.Length * Font.PointSize * 0.5, Font.PointSize * 1.2);
			return new CGSize (Math.Min (size.Width + 4, bounds.Width), Math.Min (size.Height + 2, bounds.Height));
		}
		public virtual CGRect DrawingRectForBounds (CGRect theRect) => theRect.Inset (2, 1);
		public virtual void SelectWithFrame (CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, nint selStart, nint selLength) { }
		public virtual void EditWithFrame (CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, NSEvent theEvent) { }
		public virtual void PerformClick (NSObject sender) { }
	}

	[Register ("NSActionCell", true)]
	public partial class NSActionCell : NSCell
	{
		public NSActionCell () { }
		public NSActionCell (NSCoder coder) : base (coder) { }
		protected NSActionCell (NSObjectFlag t) : base (t) { }
		protected internal NSActionCell (IntPtr handle) : base (handle) { }
		public NSActionCell (string aString) : base (aString) { }
	}

	[Register ("NSTextFieldCell", true)]
	public partial class NSTextFieldCell : NSActionCell
	{
		public NSTextFieldCell () { }
		public NSTextFieldCell (NSCoder coder) : base (coder) { }
		protected NSTextFieldCell (NSObjectFlag t) : base (t) { }
		protected internal NSTextFieldCell (IntPtr handle) : base (handle) { }
		public NSTextFieldCell (string aString) : base (aString) { }

		public virtual NSColor TextColor { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual bool DrawsBackground { get; set; }
		public virtual string PlaceholderString { get; set; }
		public virtual NSAttributedString PlaceholderAttributedString { get; set; }
		public virtual NSTextFieldBezelStyle BezelStyle { get; set; }
	}

	[Register ("NSButtonCell", true)]
	public partial class NSButtonCell : NSActionCell
	{
		public NSButtonCell () { }
		public NSButtonCell (NSCoder coder) : base (coder) { }
		protected NSButtonCell (NSObjectFlag t) : base (t) { }
		protected internal NSButtonCell (IntPtr handle) : base (handle) { }
		public NSButtonCell (string title) : base (title) { }

		string title = string.Empty;
		public override string Title { get => title; set => title = value ?? string.Empty; }
		public virtual NSAttributedString AttributedTitle { get => new NSAttributedString (title); set => title = value?.Value ?? string.Empty; }
		public virtual string AlternateTitle { get; set; }
		public virtual NSImage AlternateImage { get; set; }
		public virtual NSBezelStyle BezelStyle { get; set; }
		public virtual string KeyEquivalent { get; set; }
		public virtual NSCellImagePosition ImagePosition { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual bool ShowsBorderOnlyWhileMouseInside { get; set; }
		internal NSButtonType ButtonType { get; set; }
		public virtual void SetButtonType (NSButtonType aType) => ButtonType = aType;

		public event EventHandler Activated;

		/// <summary>A click: a switch or radio button changes its state, then Activated and the action go out.</summary>
		public override void PerformClick (NSObject sender)
		{
			if (!Enabled)
				return;
			if (ButtonType == NSButtonType.Switch || ButtonType == NSButtonType.PushOnPushOff || ButtonType == NSButtonType.Toggle || ButtonType == NSButtonType.OnOff)
				State = State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
			else if (ButtonType == NSButtonType.Radio)
				State = NSCellStateValue.On;
			if (ControlView is NSControl control) {
				control.OnActivated ();
				return;
			}
			Activated?.Invoke (this, EventArgs.Empty);
			StandIn.SendAction (Action, Target, this);
		}
	}
}
