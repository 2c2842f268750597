/*
 * Registered AppKit view with no behavior of its own; both native constructors call the empty
 * IncreaseFile hook.
 */
using System;

using Foundation;
using CoreGraphics;
using AppKit;

namespace merged
{
	[Register ("LoadingSpinnerItem")]
	public sealed class StubLayout : NSView {
		public StubLayout (IntPtr handle) : base (handle)
		{
			IncreaseFile ();
		}

		[Export ("initWithCoder:")]
		public StubLayout (NSCoder coder) : base (coder)
		{
			IncreaseFile ();
		}

		void IncreaseFile ()
		{
		}
	}
}
