using System;
using AppKit;
using Foundation;

namespace elcomtest
{
	/// <summary>
	/// A text cell that centres its text vertically when it is not being edited.
	/// </summary>
	public sealed class SFormatLabelCell : NSTextFieldCell
	{
		#region Constructors
		public SFormatLabelCell ()
		{
		}
		public SFormatLabelCell (NSString text) : base((string)text)
		{
		}

		#endregion

		bool IsEditingOrSelecting {
			get {
				return isEditingOrSelecting;
			}
			set {
				isEditingOrSelecting = value;
			}
		}

		public override CoreGraphics.CGRect DrawingRectForBounds (CoreGraphics.CGRect theRect)
		{
			CoreGraphics.CGRect newRect = base.DrawingRectForBounds (theRect);
			if (!IsEditingOrSelecting) {
				CoreGraphics.CGSize textSize = CellSizeForBounds (theRect);
				// A frame 30 high with 20-high text gives a delta of 10, so the text rect moves
				// down 5 and becomes 20 high.
				nfloat heightDelta = newRect.Height - textSize.Height;
				if (heightDelta > 0)
				{
					newRect.Height -= heightDelta;
					newRect.Y += (heightDelta / 2);
				}
			}
			return newRect;
		}

		public override void SelectWithFrame (CoreGraphics.CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, nint selStart, nint selLength)
		{
			// The field editor is given the same centred rect the text is drawn in, so the text
			// does not jump on edit.
			aRect = DrawingRectForBounds (aRect);
			// While this flag is set, the base call gets the plain rect and the centring is not
			// applied again.
			IsEditingOrSelecting = true;
			base.SelectWithFrame (aRect, inView, editor, delegateObject, selStart, selLength);
			IsEditingOrSelecting = false;
		}

		public override void EditWithFrame (CoreGraphics.CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, NSEvent theEvent)
		{
			aRect = DrawingRectForBounds (aRect);
			IsEditingOrSelecting = true;
			base.EditWithFrame (aRect, inView, editor, delegateObject, theEvent);
			IsEditingOrSelecting = false;
		}
		bool isEditingOrSelecting;
	}
}
