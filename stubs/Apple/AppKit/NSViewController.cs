// Stand-in for AppKit.NSViewController and NSTitlebarAccessoryViewController: owns a view (made as its nib
// would be, see StandIn.LoadNib: there are no nib files here), calls ViewDidLoad once, keeps child controllers, and shows
// presented controllers as sheets ("[sheet] Title") or windows.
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
		readonly List<NSViewController> children = new List<NSViewController> ();
		NSWindow presentedIn;

		public NSViewController () { }
		public NSViewController (NSCoder coder) : base (coder) { }
		protected NSViewController (NSObjectFlag t) : base (t) { }
		protected internal NSViewController (IntPtr handle) : base (handle) { }
		public NSViewController (string nibNameOrNull, NSBundle nibBundleOrNull) { NibName = nibNameOrNull; NibBundle = nibBundleOrNull; }

		public virtual string NibName { get; }
		public virtual NSBundle NibBundle { get; }
		public virtual string Title { get; set; }
		public virtual NSObject RepresentedObject { get; set; }
		public virtual CGSize PreferredContentSize { get; set; }
		public virtual string Identifier { get; set; }
		public virtual bool IsViewLoaded => view != null;
		public virtual NSViewController ParentViewController { get; private set; }
		public virtual NSViewController PresentingViewController { get; private set; }
		public virtual NSViewController [] ChildViewControllers => children.ToArray ();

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
		public virtual void LoadViewIfNeeded () => _ = View;
		public virtual void ViewDidLoad () { }
		public virtual void ViewWillAppear () { }
		public virtual void ViewDidAppear () { }
		public virtual void ViewWillDisappear () { }
		public virtual void ViewDidDisappear () { }
		public virtual void ViewWillLayout () { }
		public virtual void ViewDidLayout () { }
		public virtual void UpdateViewConstraints () { }

		public virtual void AddChildViewController (NSViewController childViewController)
		{
			childViewController.RemoveFromParentViewController ();
			children.Add (childViewController);
			childViewController.ParentViewController = this;
		}

		public virtual void InsertChildViewController (NSViewController childViewController, nint index)
		{
			childViewController.RemoveFromParentViewController ();
			children.Insert ((int) index, childViewController);
			childViewController.ParentViewController = this;
		}

		public virtual void RemoveFromParentViewController ()
		{
			ParentViewController?.children.Remove (this);
			ParentViewController = null;
		}

		public virtual void RemoveChildViewController (nint index)
		{
			var child = children [(int) index];
			children.RemoveAt ((int) index);
			child.ParentViewController = null;
		}

		NSWindow WindowFor (NSViewController controller)
		{
			var size = controller.PreferredContentSize;
			var w = new NSWindow { Title = controller.Title ?? string.Empty };
			if (size.Width > 0 && size.Height > 0)
				w.SetContentSize (size);
			w.ContentViewController = controller;
			controller.presentedIn = w;
			controller.PresentingViewController = this;
			return w;
		}

		void Appear (NSViewController controller)
		{
			controller.ViewWillAppear ();
			controller.ViewDidAppear ();
		}

		public virtual void PresentViewControllerAsSheet (NSViewController viewController)
		{
			var sheet = WindowFor (viewController);
			var parent = View?.Window;
			if (parent != null)
				parent.BeginSheet (sheet, null);
			else
				StandIn.Show ("sheet", sheet.Title);
			Appear (viewController);
		}

		public virtual void PresentViewControllerAsModalWindow (NSViewController viewController)
		{
			WindowFor (viewController).MakeKeyAndOrderFront (this);
			Appear (viewController);
		}

		public virtual void PresentViewController (NSViewController viewController, NSObject animator) => PresentViewControllerAsModalWindow (viewController);

		public virtual void DismissViewController (NSViewController viewController)
		{
			var w = viewController.presentedIn;
			if (w == null)
				return;
			viewController.ViewWillDisappear ();
			if (w.SheetParent != null)
				w.SheetParent.EndSheet (w);
			else
				w.Close ();
			viewController.presentedIn = null;
			viewController.PresentingViewController = null;
			viewController.ViewDidDisappear ();
		}

		public virtual void DismissController (NSObject sender) => PresentingViewController?.DismissViewController (this);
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
		public virtual nfloat FullScreenMinHeight { get; set; }
		public virtual bool IsHidden { get; set; }
	}
}
