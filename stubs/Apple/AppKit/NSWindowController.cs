// Stand-in for AppKit.NSWindowController: owns a window; with a nib name (no nib files here) it makes an
// empty window titled with that name and fills the outlets. ShowWindow shows it ("[window] Title").
using System;
using Foundation;

namespace AppKit
{
	[Register ("NSWindowController", true)]
	public partial class NSWindowController : NSResponder
	{
		NSWindow window;
		bool loading;

		public NSWindowController () { }
		public NSWindowController (NSCoder coder) : base (coder) { }
		protected NSWindowController (NSObjectFlag t) : base (t) { }
		protected internal NSWindowController (IntPtr handle) : base (handle) { }
		public NSWindowController (NSWindow window) { Window = window; }
		public NSWindowController (string windowNibName) { WindowNibName = windowNibName; }
		public NSWindowController (string windowNibName, NSObject owner) { WindowNibName = windowNibName; Owner = owner; }

		public virtual string WindowNibName { get; }
		public virtual NSObject Owner { get; }
		public virtual NSObject Document { get; set; }
		public virtual NSViewController ContentViewController { get => Window?.ContentViewController; set { if (Window != null) Window.ContentViewController = value; } }

		public virtual NSWindow Window {
			get {
				if (window == null && !loading && WindowNibName != null) {
					loading = true;
					WindowWillLoad ();
					LoadWindow ();
					if (window != null)
						WindowDidLoad ();
					loading = false;
				}
				return window;
			}
			set {
				window = value;
				if (value != null) {
					value.WindowController = this;
					value.NextResponder = this;
				}
			}
		}

		/// <summary>Loads the window "from its nib": an empty window titled with the nib's name, the outlets filled (see StandIn.LoadNib).</summary>
		public virtual void LoadWindow ()
		{
			Window = StandIn.MakeWindow (this);
			window.Title = WindowNibName ?? string.Empty;
			StandIn.LoadNib (Owner ?? this, window.ContentView);
		}
		public virtual void WindowWillLoad () { }
		public virtual void WindowDidLoad () { }
		public virtual void ShowWindow (NSObject sender) => Window?.MakeKeyAndOrderFront (sender);
		public virtual void Close () => window?.Close ();
	}
}
