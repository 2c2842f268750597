// Stand-in for AppKit.NSTextField, NSSecureTextField and NSSearchField: a text control that keeps its text,
// colors and editing flags. Editing notifications (DidBeginEditing, DidChange, DidEndEditing) raise the
// events and reach the delegate; setting the value in code raises none, as in AppKit.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Register ("NSTextField", true)]
	public partial class NSTextField : NSControl
	{
		public NSTextField () { Editable = true; Selectable = true; }
		public NSTextField (NSCoder coder) : base (coder) { }
		protected NSTextField (NSObjectFlag t) : base (t) { }
		protected internal NSTextField (IntPtr handle) : base (handle) { }
		public NSTextField (CGRect frameRect) : base (frameRect) { Editable = true; Selectable = true; }

		internal override NSCell CreateCell () => new NSTextFieldCell ();

		NSTextFieldCell TextCell => Cell as NSTextFieldCell;

		public static NSTextField CreateLabel (string stringValue) => new NSTextField { StringValue = stringValue, Editable = false, Selectable = false, Bezeled = false, DrawsBackground = false };

		public virtual bool Editable { get => Cell.Editable; set => Cell.Editable = value; }
		public virtual bool Selectable { get => Cell.Selectable; set => Cell.Selectable = value; }
		public virtual bool Bordered { get => Cell.Bordered; set => Cell.Bordered = value; }
		public virtual bool Bezeled { get => Cell.Bezeled; set => Cell.Bezeled = value; }
		public virtual NSTextFieldBezelStyle BezelStyle { get => TextCell?.BezelStyle ?? default; set { if (TextCell != null) TextCell.BezelStyle = value; } }
		public virtual bool DrawsBackground { get => TextCell?.DrawsBackground ?? false; set { if (TextCell != null) TextCell.DrawsBackground = value; } }
		public virtual NSColor BackgroundColor { get => TextCell?.BackgroundColor; set { if (TextCell != null) TextCell.BackgroundColor = value; } }
		public virtual NSColor TextColor { get => TextCell?.TextColor; set { if (TextCell != null) TextCell.TextColor = value; } }
		public virtual string PlaceholderString { get => TextCell?.PlaceholderString; set { if (TextCell != null) TextCell.PlaceholderString = value; } }
		public virtual NSAttributedString PlaceholderAttributedString { get => TextCell?.PlaceholderAttributedString; set { if (TextCell != null) TextCell.PlaceholderAttributedString = value; } }
		public virtual nint MaximumNumberOfLines { get; set; }
		public virtual NSFocusRingType FocusRingType { get; set; }

		public NSObject WeakDelegate { get; set; }
		public virtual NSTextFieldDelegate Delegate { get => WeakDelegate as NSTextFieldDelegate; set => WeakDelegate = value; }

		public event EventHandler Changed;
		public event EventHandler EditingBegan;
		public event EventHandler EditingEnded;

		public static readonly NSString TextDidChangeNotification = new NSString ("NSControlTextDidChangeNotification");
		public static readonly NSString TextDidBeginEditingNotification = new NSString ("NSControlTextDidBeginEditingNotification");
		public static readonly NSString TextDidEndEditingNotification = new NSString ("NSControlTextDidEndEditingNotification");

		[Export ("textDidChange:")]
		public virtual void DidChange (NSNotification notification) => Notify (notification, TextDidChangeNotification, "controlTextDidChange:", Changed);

		[Export ("textDidBeginEditing:")]
		public virtual void DidBeginEditing (NSNotification notification) => Notify (notification, TextDidBeginEditingNotification, "controlTextDidBeginEditing:", EditingBegan);

		[Export ("textDidEndEditing:")]
		public virtual void DidEndEditing (NSNotification notification)
		{
			Notify (notification, TextDidEndEditingNotification, "controlTextDidEndEditing:", EditingEnded);
			if (!(this is NSSearchField))
				StandIn.SendAction (Action, Target, this);
		}

		void Notify (NSNotification notification, NSString name, string selector, EventHandler handler)
		{
			var n = new NSNotification (name, this);
			handler?.Invoke (this, new NSNotificationEventArgs (n));
			StandIn.Tell (WeakDelegate, selector, n);
			NSNotificationCenter.DefaultCenter.PostNotification (n);
		}

		/// <summary>Asked for the commands of the field's editor (Return: insertNewline:, Esc: cancelOperation:, Tab: insertTab:); true when handled.</summary>
		public NSControlCommand DoCommandBySelector { get; set; }

		public override void KeyDown (NSEvent theEvent)
		{
			string command = null;
			switch (theEvent.KeyCode) {
			case 36: case 76: command = "insertNewline:"; break;
			case 53: command = "cancelOperation:"; break;
			case 48: command = "insertTab:"; break;
			}
			if (command != null && DoCommandBySelector != null && DoCommandBySelector (this, null, new Selector (command)))
				return;
			if (command == "insertNewline:") {
				OnActivated ();
				return;
			}
			if (command == null && Editable && !string.IsNullOrEmpty (theEvent.Characters)) {
				StringValue += theEvent.Characters;
				DidChange (new NSNotification (TextDidChangeNotification, this));
				return;
			}
			base.KeyDown (theEvent);
		}

		public override bool AcceptsFirstResponder () => Editable || Selectable;
	}

	[Register ("NSSecureTextField", true)]
	public partial class NSSecureTextField : NSTextField
	{
		public NSSecureTextField () { }
		public NSSecureTextField (NSCoder coder) : base (coder) { }
		protected NSSecureTextField (NSObjectFlag t) : base (t) { }
		protected internal NSSecureTextField (IntPtr handle) : base (handle) { }
		public NSSecureTextField (CGRect frameRect) : base (frameRect) { }
	}

	[Register ("NSSearchField", true)]
	public partial class NSSearchField : NSTextField
	{
		public NSSearchField () { }
		public NSSearchField (NSCoder coder) : base (coder) { }
		protected NSSearchField (NSObjectFlag t) : base (t) { }
		protected internal NSSearchField (IntPtr handle) : base (handle) { }
		public NSSearchField (CGRect frameRect) : base (frameRect) { }

		public event EventHandler SearchingStarted;
		public event EventHandler SearchingEnded;

		public override void DidChange (NSNotification notification)
		{
			base.DidChange (notification);
			if (StringValue.Length == 0)
				SearchingEnded?.Invoke (this, EventArgs.Empty);
			else
				SearchingStarted?.Invoke (this, EventArgs.Empty);
			StandIn.SendAction (Action, Target, this);
		}
	}

	public delegate bool NSControlCommand (NSControl control, NSTextView textView, Selector commandSelector);

	[Register ("NSTextFieldDelegate", true)]
	[Model]
	public partial class NSTextFieldDelegate : NSObject
	{
		public NSTextFieldDelegate () { }
		protected internal NSTextFieldDelegate (IntPtr handle) : base (handle) { }

		[Export ("controlTextDidChange:")]
		public virtual void Changed (NSNotification obj) { }
		[Export ("controlTextDidBeginEditing:")]
		public virtual void EditingBegan (NSNotification notification) { }
		[Export ("controlTextDidEndEditing:")]
		public virtual void EditingEnded (NSNotification notification) { }
	}
}
