using System;

using Foundation;
using AppKit;
using ObjCRuntime;

namespace merged
{
	[Register("BleedMouseImage")]
	public sealed class MenuService : NSImageView
	{
		public MenuService (IntPtr handle) : base (handle) { CloseDisk(); }

		[Export("initWithCoder:")]
		public MenuService (NSCoder coder) : base (coder) { CloseDisk(); }

		void CloseDisk()
		{
		}

		# region 

		/// <summary>
		/// Refuses clicks, focus and hit-testing, so mouse events fall through to the views
		/// underneath.
		/// </summary>
		public override bool AcceptsFirstMouse (NSEvent theEvent)
		{
			return false;
		}

		public override bool AcceptsFirstResponder ()
		{
			return false;
		}

		/// <summary>
		/// Null makes every point miss this view, so it can never take a click or a drag.
		/// </summary>
		public override NSView HitTest (CoreGraphics.CGPoint aPoint)
		{
			return null;
		}

		# endregion
	}
}
