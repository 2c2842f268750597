using AppKit;
using Foundation;

namespace norbera.AppKit
{
	/// <summary>
	/// The history calendar. urlInitialized is set by the view while it handles the calendar's
	/// action, so that a repeated action for the same pick is ignored; a new click clears it.
	/// </summary>
	public sealed class QueueLoader : NSDatePicker
	{
		public bool urlInitialized;

		public QueueLoader(System.IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public QueueLoader(NSCoder coder) : base(coder)
		{
		}

		public override void MouseDown(NSEvent theEvent)
		{
			urlInitialized = false;
			base.MouseDown(theEvent);
		}
	}
}
