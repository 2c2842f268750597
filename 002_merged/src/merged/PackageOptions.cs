using System;

using Foundation;
using AppKit;

namespace merged
{
	/// <summary>
	/// The base of the program's dialog window controllers: each is loaded from its nib, shown as a
	/// modal window and closed by its own buttons.
	/// </summary>
	public class PackageOptions : NSWindowController
	{
		public PackageOptions (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public PackageOptions (NSCoder coder) : base (coder)
		{
		}

		public PackageOptions (string windowNibName) : base (windowNibName)
		{
		}

		/// <summary>
		/// Shows the window modally; returns once CloseDevice ends the session, so a result that a
		/// button stored can be read right after.
		/// </summary>
		public virtual void QuoteNode ()
		{
			UpdateToolbox ();
		}

		/// <summary>
		/// Runs the window's modal session on the main thread and waits for its end.
		/// </summary>
		public void UpdateToolbox ()
		{
			InvokeOnMainThread (() => NSApplication.SharedApplication.RunModalForWindow (Window));
		}

		/// <summary>
		/// Closes the window the way it was shown: a sheet is ended and ordered out, a modal
		/// window ends its session and closes.
		/// </summary>
		public void ConnectRegistry ()
		{
			InvokeOnMainThread (() => {
				if (Window.IsSheet) {
					NSApplication.SharedApplication.EndSheet (Window);
					Window.OrderOut (this);
				} else {
					NSApplication.SharedApplication.StopModal ();
					Window.Close ();
				}
			});
		}

		/// <summary>
		/// Ends the modal session and closes the window.
		/// </summary>
		public virtual void CloseDevice ()
		{
			InvokeOnMainThread (() => {
				NSApplication.SharedApplication.StopModal ();
				Window.Close ();
			});
		}
	}
}
