// Stand-in for AppKit.NSWindow: keeps its title, frame, content view and controllers; showing it prints
// "[window] Title", a sheet prints "[sheet] Title"; key, resize, close and sheet events go to the events
// and the delegate.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSWindow", true)]
	public partial class NSWindow : NSResponder
	{
		internal static readonly List<NSWindow> Open = new List<NSWindow> ();

		CGRect frame = new CGRect (0, 0, 480, 360);
		NSView contentView;
		NSViewController contentViewController;
		Action<nint> sheetHandler;
		readonly List<NSTitlebarAccessoryViewController> accessories = new List<NSTitlebarAccessoryViewController> ();

		public NSWindow () { }
		public NSWindow (NSCoder coder) : base (coder) { }
		protected NSWindow (NSObjectFlag t) : base (t) { }
		protected internal NSWindow (IntPtr handle) : base (handle) { }
		public NSWindow (CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation)
		{
			frame = contentRect;
			StyleMask = aStyle;
		}

		public static readonly NSString DidBecomeKeyNotification = new NSString ("NSWindowDidBecomeKeyNotification");
		public static readonly NSString DidResignKeyNotification = new NSString ("NSWindowDidResignKeyNotification");
		public static readonly NSString DidResizeNotification = new NSString ("NSWindowDidResizeNotification");
		public static readonly NSString WillCloseNotification = new NSString ("NSWindowWillCloseNotification");
		public static readonly NSString DidEndSheetNotification = new NSString ("NSWindowDidEndSheetNotification");

		public virtual string Title { get; set; } = string.Empty;
		public virtual string Subtitle { get; set; }
		public virtual NSWindowStyle StyleMask { get; set; } = NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Resizable | NSWindowStyle.Miniaturizable;
		public virtual NSWindowTitleVisibility TitleVisibility { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual bool IsOpaque { get; set; } = true;
		public virtual nfloat AlphaValue { get; set; } = 1;
		public virtual nint Level { get; set; }
		public virtual string Identifier { get; set; }
		public virtual CGSize MinSize { get; set; }
		public virtual CGSize MaxSize { get; set; } = new CGSize (float.MaxValue, float.MaxValue);
		public virtual NSToolbar Toolbar { get; set; }
		public virtual NSWindowController WindowController { get; set; }
		public virtual bool IsVisible { get; private set; }
		public virtual bool IsKeyWindow { get; private set; }
		public virtual bool IsSheet => SheetParent != null;
		public virtual NSWindow AttachedSheet { get; private set; }
		public virtual NSWindow SheetParent { get; private set; }
		public virtual NSResponder FirstResponder { get; private set; }
		public virtual bool IsZoomed { get; private set; }

		public NSObject WeakDelegate { get; set; }
		public virtual NSWindowDelegate Delegate { get => WeakDelegate as NSWindowDelegate; set => WeakDelegate = value; }

		public event EventHandler DidBecomeKey;
		public event EventHandler DidResignKey;
		public event EventHandler DidResize;
		public event EventHandler DidMove;
		public event EventHandler WillClose;
		public event EventHandler DidEndSheet;
		public event EventHandler WillBeginSheet;

		public virtual CGRect Frame => frame;

		public virtual void SetFrame (CGRect frameRect, bool display)
		{
			var old = frame;
			frame = frameRect;
			if (contentView != null)
				contentView.Frame = new CGRect (CGPoint.Empty, frameRect.Size);
			if (old.Size != frameRect.Size)
				Post (DidResizeNotification, "windowDidResize:", DidResize);
			else if (old.Location != frameRect.Location)
				DidMove?.Invoke (this, EventArgs.Empty);
		}

		public virtual void SetFrame (CGRect frameRect, bool display, bool animate) => SetFrame (frameRect, display);
		public virtual void SetFrameOrigin (CGPoint aPoint) => SetFrame (new CGRect (aPoint, frame.Size), true);
		public virtual void Center () { }
		public virtual void Zoom (NSObject sender) => IsZoomed = !IsZoomed;

		public virtual NSView ContentView {
			get {
				if (contentView == null)
					ContentView = new NSView (new CGRect (CGPoint.Empty, frame.Size));
				return contentView;
			}
			set {
				if (contentView != null)
					contentView.window = null;
				contentView = value;
				if (value != null) {
					value.window = this;
					value.NextResponder = this;
					value.MovedToWindow ();
				}
			}
		}

		public virtual NSViewController ContentViewController {
			get => contentViewController;
			set {
				contentViewController = value;
				if (value != null)
					ContentView = value.View;
			}
		}

		public virtual void AddTitlebarAccessoryViewController (NSTitlebarAccessoryViewController childViewController) => accessories.Add (childViewController);
		public virtual NSTitlebarAccessoryViewController [] TitlebarAccessoryViewControllers => accessories.ToArray ();

		void Post (NSString name, string selector, EventHandler handler)
		{
			var n = new NSNotification (name, this);
			handler?.Invoke (this, new NSNotificationEventArgs (n));
			StandIn.Tell (WeakDelegate, selector, n);
			NSNotificationCenter.DefaultCenter.PostNotification (n);
		}

		void Show ()
		{
			if (!IsVisible) {
				IsVisible = true;
				lock (Open)
					Open.Add (this);
				StandIn.Show ("window", Title);
			}
		}

		public virtual void MakeKeyAndOrderFront (NSObject sender)
		{
			Show ();
			MakeKeyWindow ();
		}

		public virtual void MakeKeyWindow ()
		{
			if (IsKeyWindow)
				return;
			NSWindow previous;
			lock (Open)
				previous = Open.FirstOrDefault (w => w.IsKeyWindow && w != this);
			if (previous != null) {
				previous.IsKeyWindow = false;
				previous.Post (DidResignKeyNotification, "windowDidResignKey:", previous.DidResignKey);
			}
			IsKeyWindow = true;
			Post (DidBecomeKeyNotification, "windowDidBecomeKey:", DidBecomeKey);
		}

		public virtual void OrderOut (NSObject sender)
		{
			IsVisible = false;
			lock (Open)
				Open.Remove (this);
			if (IsKeyWindow) {
				IsKeyWindow = false;
				Post (DidResignKeyNotification, "windowDidResignKey:", DidResignKey);
			}
		}

		public virtual void Close ()
		{
			Post (WillCloseNotification, "windowWillClose:", WillClose);
			OrderOut (this);
		}

		/// <summary>Shows sheet on this window ("[sheet] Title"); EndSheet calls completionHandler.</summary>
		public virtual void BeginSheet (NSWindow sheetWindow, Action<nint> completionHandler)
		{
			AttachedSheet = sheetWindow;
			sheetWindow.SheetParent = this;
			sheetWindow.sheetHandler = completionHandler;
			WillBeginSheet?.Invoke (this, EventArgs.Empty);
			sheetWindow.IsVisible = true;
			StandIn.Show ("sheet", sheetWindow.Title);
		}

		public virtual void EndSheet (NSWindow sheetWindow) => EndSheet (sheetWindow, (nint) (long) NSModalResponse.Stop);

		public virtual void EndSheet (NSWindow sheetWindow, nint returnCode)
		{
			if (sheetWindow == null || sheetWindow.SheetParent != this)
				return;
			AttachedSheet = null;
			sheetWindow.SheetParent = null;
			sheetWindow.IsVisible = false;
			var handler = sheetWindow.sheetHandler;
			sheetWindow.sheetHandler = null;
			handler?.Invoke (returnCode);
			Post (DidEndSheetNotification, "windowDidEndSheet:", DidEndSheet);
		}

		public virtual void Display () { }
		public virtual void Update () { }
		public virtual void LayoutIfNeeded () => contentView?.LayoutSubtreeIfNeeded ();

	}

	[Register ("NSPanel", true)]
	public partial class NSPanel : NSWindow
	{
		public NSPanel () { }
		public NSPanel (NSCoder coder) : base (coder) { }
		protected NSPanel (NSObjectFlag t) : base (t) { }
		protected internal NSPanel (IntPtr handle) : base (handle) { }
		public NSPanel (CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation) : base (contentRect, aStyle, bufferingType, deferCreation) { }
	}

	[Register ("NSWindowDelegate", true)]
	[Model]
	public partial class NSWindowDelegate : NSObject
	{
		public NSWindowDelegate () { }
		protected internal NSWindowDelegate (IntPtr handle) : base (handle) { }

		[Export ("windowShouldClose:")]
		public virtual bool WindowShouldClose (NSObject sender) => true;
		[Export ("windowWillClose:")]
		public virtual void WillClose (NSNotification notification) { }
		[Export ("windowDidBecomeKey:")]
		public virtual void DidBecomeKey (NSNotification notification) { }
		[Export ("windowDidResignKey:")]
		public virtual void DidResignKey (NSNotification notification) { }
		[Export ("windowDidResize:")]
		public virtual void DidResize (NSNotification notification) { }
		[Export ("windowDidEndSheet:")]
		public virtual void DidEndSheet (NSNotification notification) { }
	}
}
