using System;

using Foundation;
using AppKit;
using CoreGraphics;

namespace merged
{
	[Register ("LinkLabel")]
	public class StoreContext : NSTextField {
		/// <summary>
		/// Starts with an empty handler so MouseDown can raise the event when nobody has
		/// subscribed.
		/// </summary>
		public event ContextEventArgs urlInitialized = delegate {};

		#region Computed Properties
		private bool userDataHandle = false;
		private bool childOutput = false;

		private NSColor idHandle = AssemblyLoader.urlInitialized;

		[System.Runtime.CompilerServices.SpecialName]
		public NSColor get_UncheckQueue () {
			return idHandle;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_UncheckQueue (NSColor value) {
			idHandle = value;
			// Reapply the normal style so the new colour shows at once.
			AttachClient (get_TestBuilder ());
		}

		private NSMutableParagraphStyle managerAvailable;
		public NSMutableParagraphStyle ParagraphStyle {
			get { return managerAvailable; }
			set { managerAvailable = value; }
		}
		#endregion

		#region Computed Properties - Override

		[System.Runtime.CompilerServices.SpecialName]
		private NSStringAttributes get_UpdateMethod () {
			// Hover style: underlined.
			return new NSStringAttributes { ForegroundColor = get_UncheckQueue (), UnderlineStyle = 1, ParagraphStyle = ParagraphStyle };
		}

		[System.Runtime.CompilerServices.SpecialName]
		private NSStringAttributes get_TestBuilder () {
			// Normal style: not underlined.
			return new NSStringAttributes { ForegroundColor = get_UncheckQueue (), UnderlineStyle = 0, ParagraphStyle = ParagraphStyle };
		}

		#endregion

		#region Constructors
		// Called when created from unmanaged code
		public StoreContext (IntPtr handle) : base (handle) {
			DisposePackage ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public StoreContext (NSCoder coder) : base (coder) {
			DisposePackage ();
		}

		public StoreContext () {
			DisposePackage ();
		}

		[Export ("initWithFrame:")]
		public StoreContext (CGRect frame) : base (frame) {
			DisposePackage ();
		}
		#endregion

		#region Private Methods
		private void DisposePackage () {
			// Text that already ends in a period is flagged so styling leaves the period out.
			if (UpdateFunction ()) {
				userDataHandle = true;
			}
			AttachClient (get_TestBuilder ());
		}

		public override bool Enabled {
			get { return base.Enabled; }
			set {
				base.Enabled = value;
				// Toggling enables or removes the hand cursor and restores or strips the link
				// styling.
				ResetCursorRects ();
				FreeBitmap ();
			}
		}

		public override string StringValue {
			get { return AttributedStringValue.Value; }
			set {
				// Routed through AttributedStringValue so the link style is reapplied to the new
				// text.
				AttributedStringValue = new NSAttributedString (value);
			}
		}

		public override NSAttributedString AttributedStringValue {
			get { return base.AttributedStringValue; }
			set { 
				base.AttributedStringValue = value;
				if (Enabled) {
					AttachClient (get_TestBuilder ());
				}
			}
		}

		public override void UpdateTrackingAreas () {
			var areas = TrackingAreas ();
			// Only the first call adds a tracking area, sized to the bounds at that moment.
			if (areas == null || areas.Length == 0) {
				AddTrackingArea (new NSTrackingArea (Bounds, NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.MouseEnteredAndExited, this, null));
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_NavigateDisk (bool value) {
			// True appends a period if missing; false does not remove one already there.
			userDataHandle = value;
			if (userDataHandle) {
				JoinSelection ();
			}
		}

		public void FreeDevice () {
			if (urlInitialized == null)
				return;
			// This removes every handler, including the initial empty one.
			foreach (ContextEventArgs handler in urlInitialized.GetInvocationList ())
				urlInitialized -= handler;
		}

		public override void ResetCursorRects () {
			if (Enabled)
				AddCursorRect (Bounds, NSCursor.PointingHandCursor);
			else
				RemoveCursorRect (Bounds, NSCursor.PointingHandCursor);
		}

		public override void MouseDown (NSEvent theEvent) {
			if (Enabled) {
				// Drop the hover style before raising the event.
				AttachClient (get_TestBuilder ());
				urlInitialized ();
			}
		}
		public override void MouseEntered (NSEvent theEvent) {
			if (Enabled)
				AttachClient (get_UpdateMethod ());
		}

		public override void MouseExited (NSEvent theEvent) {
			if (Enabled)
				AttachClient (get_TestBuilder ());
		}

		private void FreeBitmap () {
			if (Enabled) {
				AttachClient (get_TestBuilder ());
			} else {
				AttachClient (null);
			}
		}

		private void AttachClient (NSStringAttributes attributes) {
			if (attributes == null) {
				// Rebuilds from the plain text, dropping every attribute.
				base.AttributedStringValue = new NSAttributedString (StringValue);
				return;
			}
			var text = new NSMutableAttributedString (AttributedStringValue);
			text.SetAttributes (attributes.Dictionary, CloneToolbox (text));
			base.AttributedStringValue = text;
		}

		private NSRange CloneToolbox (NSAttributedString text) {
			// With the period flag set, the last character stays unstyled, e.g. "Help." (length 5)
			// styles range 0–4, i.e. "Help".
			return userDataHandle ? new NSRange (0, text.Length - 1) : new NSRange (0, text.Length);
		}

		private bool UpdateFunction()
		{
            string lastStringValue = StringValue;
            // Empty text has no last character to check.
            if (lastStringValue == "")
            {
                return false;
            }
            return (lastStringValue[lastStringValue.Length - 1] == '.');
		}

		private void JoinSelection () {
			if (!UpdateFunction ()) {
				// Goes through the StringValue setter, so styling is rebuilt.
				StringValue += ".";
			}
		}
		#endregion
	}
}
