// Stand-in for AppKit.NSViewController and NSTitlebarAccessoryViewController: owns a view (made as its nib
// would be, see StandIn.LoadNib: there are no nib files here) and calls ViewDidLoad once.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSViewController", true)]
	public partial class NSViewController : NSResponder
	{
		NSView view;
		bool loading;

		public NSViewController () { }
		public NSViewController (NSCoder coder) : base (coder) { }
		protected NSViewController (NSObjectFlag t) : base (t) { }
		protected internal NSViewController (IntPtr handle) : base (handle) { }
		public NSViewController (string nibNameOrNull, NSBundle nibBundleOrNull) { NibName = nibNameOrNull; NibBundle = nibBundleOrNull; }

		public virtual string NibName { get; }
		public virtual NSBundle NibBundle { get; }
		public virtual string Title { get; set; }
		public virtual NSObject RepresentedObject { get; set; }
		public virtual string Identifier { get; set; }

		public virtual NSView View {
			get {
				if (view == null && !loading) {
					loading = true;
					LoadView ();
					loading = false;
					if (view != null)
						ViewDidLoad ();
				}
				return view;
			}
			set {
				view = value;
				if (value != null)
					value.NextResponder = this;
			}
		}

		/// <summary>Loads the view "from its nib": a view of the class the controller declares, the outlets filled (see StandIn.LoadNib).</summary>
		public virtual void LoadView ()
		{
			View = StandIn.MakeView (this);
			if (!StandIn.LoadNib (view, view, 1))
				view.AwakeFromNib ();
			StandIn.LoadNib (this, view);
		}
		public virtual void ViewDidLoad () { }
		public virtual void ViewDidLayout () { }
	}

	[Register ("NSTitlebarAccessoryViewController", true)]
	public partial class NSTitlebarAccessoryViewController : NSViewController
	{
		public NSTitlebarAccessoryViewController () { }
		public NSTitlebarAccessoryViewController (NSCoder coder) : base (coder) { }
		protected NSTitlebarAccessoryViewController (NSObjectFlag t) : base (t) { }
		protected internal NSTitlebarAccessoryViewController (IntPtr handle) : base (handle) { }
		public NSTitlebarAccessoryViewController (string nibNameOrNull, NSBundle nibBundleOrNull) : base (nibNameOrNull, nibBundleOrNull) { }

		public virtual NSLayoutAttribute LayoutAttribute { get; set; } = NSLayoutAttribute.Bottom;
		public virtual bool IsHidden { get; set; }
	}
}
