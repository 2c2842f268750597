// Stand-in for AppKit.NSControl: a view whose value, font, alignment and enabled state live in its cell;
// PerformClick (or SendAction) raises Activated and sends the action to the target.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Register ("NSControl", true)]
	public partial class NSControl : NSView
	{
		NSCell cell;

		public NSControl () { }
		public NSControl (NSCoder coder) : base (coder) { }
		protected NSControl (NSObjectFlag t) : base (t) { }
		protected internal NSControl (IntPtr handle) : base (handle) { }
		public NSControl (CGRect frameRect) : base (frameRect) { }

		internal virtual NSCell CreateCell () => new NSActionCell ();

		public virtual NSCell Cell {
			get {
				if (cell == null) {
					cell = CreateCell ();
					cell.ControlView = this;
				}
				return cell;
			}
			set {
				cell = value;
				if (cell != null)
					cell.ControlView = this;
			}
		}

		public virtual NSObject ObjectValue { get => Cell.ObjectValue; set => Cell.ObjectValue = value; }
		public virtual string StringValue { get => Cell.StringValue; set => Cell.StringValue = value; }
		public virtual NSAttributedString AttributedStringValue { get => Cell.AttributedStringValue; set => Cell.AttributedStringValue = value; }
		public virtual int IntValue { get => Cell.IntValue; set => Cell.IntValue = value; }
		public virtual nint IntegerValue { get => Cell.IntegerValue; set => Cell.IntegerValue = value; }
		public virtual double DoubleValue { get => Cell.DoubleValue; set => Cell.DoubleValue = value; }
		public virtual float FloatValue { get => Cell.FloatValue; set => Cell.FloatValue = value; }
		public virtual bool Enabled { get => Cell.Enabled; set => Cell.Enabled = value; }
		public virtual NSFont Font { get => Cell.Font; set => Cell.Font = value; }
		public virtual NSTextAlignment Alignment { get => Cell.Alignment; set => Cell.Alignment = value; }
		public virtual NSLineBreakMode LineBreakMode { get => Cell.LineBreakMode; set => Cell.LineBreakMode = value; }
		public virtual NSControlSize ControlSize { get => Cell.ControlSize; set => Cell.ControlSize = value; }
		public virtual bool Highlighted { get => Cell.Highlighted; set => Cell.Highlighted = value; }
		public virtual bool UsesSingleLineMode { get => Cell.UsesSingleLineMode; set => Cell.UsesSingleLineMode = value; }
		public virtual Selector Action { get => Cell.Action; set => Cell.Action = value; }
		public virtual NSObject Target { get => Cell.Target; set => Cell.Target = value; }

		public event EventHandler Activated;

		/// <summary>Raises Activated and sends the action to the target, as a click does.</summary>
		protected internal virtual void OnActivated ()
		{
			Activated?.Invoke (this, EventArgs.Empty);
			StandIn.SendAction (Action, Target, this);
		}

		public virtual bool SendAction (Selector theAction, NSObject theTarget)
		{
			if (theAction == Action || theAction == null)
				Activated?.Invoke (this, EventArgs.Empty);
			StandIn.SendAction (theAction, theTarget, this);
			return true;
		}

		public virtual void PerformClick (NSObject sender)
		{
			if (Enabled && !Hidden)
				OnActivated ();
		}

		public virtual void SizeToFit ()
		{
			var size = Cell.CellSize;
			SetFrameSize (size);
		}

		public override CGSize IntrinsicContentSize => Cell.CellSize;
	}
}
