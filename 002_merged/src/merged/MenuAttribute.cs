/*
 * A SolutionLoader text field, exported as BadgeLabel, that gives itself a layer with 8-point
 * rounded corners once it is loaded from a nib.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace merged {
	[Register("BadgeLabel")]
	public sealed class MenuAttribute : SolutionLoader {
		#region Contructors
		public MenuAttribute (IntPtr handle) : base (handle) { QuoteBookmark (); }

		[Export ("initWithCoder:")]
		public MenuAttribute (NSCoder coder) : base (coder) { QuoteBookmark (); }

		public MenuAttribute () { QuoteBookmark (); }

		[Export ("initWithFrame:")]
		public MenuAttribute (CGRect frame) : base (frame) { QuoteBookmark (); }

		/// <summary>
		/// Empty; the base class's private method of the same name still runs through the base
		/// constructor.
		/// </summary>
		void QuoteBookmark () {
		}
		#endregion

		public override void AwakeFromNib () {
			base.AwakeFromNib ();

			// Turn on wants layer so the rounded corner works.
			this.WantsLayer = true;
			this.Layer.CornerRadius = 8;
		}
	}
}
