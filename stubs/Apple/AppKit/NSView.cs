// Stand-in for AppKit.NSView: a view keeps its frame, bounds, subviews, superview, visibility, layer,
// constraints, tracking areas and cursor rects; nothing is drawn. Posts frame and bounds changes when asked to.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Register ("NSView", true)]
	public partial class NSView : NSResponder
	{
		CGRect frame, bounds;
		readonly List<NSView> subviews = new List<NSView> ();
		readonly List<NSLayoutConstraint> constraints = new List<NSLayoutConstraint> ();
		readonly List<NSTrackingArea> trackingAreas = new List<NSTrackingArea> ();
		internal readonly List<(CGRect rect, NSCursor cursor)> cursorRects = new List<(CGRect, NSCursor)> ();
		NSView superview;
		internal NSWindow window;
		CALayer layer;
		bool wantsLayer;

		public NSView () { }
		public NSView (NSCoder coder) : base (NSObjectFlag.Empty) { }
		protected NSView (NSObjectFlag t) : base (t) { }
		protected internal NSView (IntPtr handle) : base (handle) { }
		public NSView (CGRect frameRect) { frame = frameRect; bounds = new CGRect (CGPoint.Empty, frameRect.Size); }

		public static readonly NSString FrameChangedNotification = new NSString ("NSViewFrameDidChangeNotification");
		public static readonly NSString BoundsChangedNotification = new NSString ("NSViewBoundsDidChangeNotification");

		public virtual CGRect Frame {
			get => frame;
			set {
				var old = frame;
				frame = value;
				if (old.Size != value.Size) {
					bounds.Size = value.Size;
					ResizeSubviewsWithOldSize (old.Size);
					NeedsLayout = true;
				}
				if (layer != null)
					layer.Frame = new CGRect (CGPoint.Empty, value.Size);
				if (old != value && PostsFrameChangedNotifications)
					NSNotificationCenter.DefaultCenter.PostNotificationName (FrameChangedNotification, this);
			}
		}

		public virtual CGRect Bounds {
			get => bounds;
			set {
				var old = bounds;
				bounds = value;
				if (old != value && PostsBoundsChangedNotifications)
					NSNotificationCenter.DefaultCenter.PostNotificationName (BoundsChangedNotification, this);
			}
		}

		public virtual void SetFrameSize (CGSize newSize) => Frame = new CGRect (frame.Location, newSize);
		public virtual void SetFrameOrigin (CGPoint newOrigin) => Frame = new CGRect (newOrigin, frame.Size);
		public virtual void SetBoundsSize (CGSize newSize) => Bounds = new CGRect (bounds.Location, newSize);
		public virtual void SetBoundsOrigin (CGPoint newOrigin) => Bounds = new CGRect (newOrigin, bounds.Size);

		public bool PostsFrameChangedNotifications { get; set; }
		public bool PostsBoundsChangedNotifications { get; set; }

		public virtual void ResizeSubviewsWithOldSize (CGSize oldSize)
		{
			if (!AutoresizesSubviews)
				return;
			var dw = frame.Width - oldSize.Width;
			var dh = frame.Height - oldSize.Height;
			foreach (var v in subviews.ToArray ())
				v.ResizeWithOldSuperviewSize (oldSize, dw, dh);
		}

		void ResizeWithOldSuperviewSize (CGSize oldSize, nfloat dw, nfloat dh)
		{
			if (!TranslatesAutoresizingMaskIntoConstraints)
				return;
			var f = frame;
			var m = AutoresizingMask;
			if (m.HasFlag (NSViewResizingMask.WidthSizable))
				f.Width += dw;
			else if (m.HasFlag (NSViewResizingMask.MinXMargin))
				f.X += dw;
			if (m.HasFlag (NSViewResizingMask.HeightSizable))
				f.Height += dh;
			else if (m.HasFlag (NSViewResizingMask.MinYMargin))
				f.Y += dh;
			if (f != frame)
				Frame = f;
		}

		public bool AutoresizesSubviews { get; set; } = true;
		public virtual NSViewResizingMask AutoresizingMask { get; set; }
		public virtual bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;

		public virtual NSView [] Subviews {
			get => subviews.ToArray ();
			set {
				foreach (var v in subviews.ToArray ())
					v.RemoveFromSuperview ();
				foreach (var v in value ?? Array.Empty<NSView> ())
					AddSubview (v);
			}
		}

		public virtual NSView Superview => superview;

		public virtual NSWindow Window => window ?? superview?.Window;

		public virtual void AddSubview (NSView aView)
		{
			if (aView == null)
				throw new ArgumentNullException (nameof (aView));
			aView.RemoveFromSuperview ();
			subviews.Add (aView);
			Adopt (aView);
		}

		public virtual void AddSubview (NSView aView, NSWindowOrderingMode place, NSView otherView)
		{
			aView.RemoveFromSuperview ();
			var i = otherView == null ? -1 : subviews.IndexOf (otherView);
			if (i < 0)
				subviews.Insert (place == NSWindowOrderingMode.Below ? 0 : subviews.Count, aView);
			else
				subviews.Insert (place == NSWindowOrderingMode.Below ? i : i + 1, aView);
			Adopt (aView);
		}

		void Adopt (NSView aView)
		{
			aView.superview = this;
			aView.NextResponder = this;
			if (layer != null && aView.layer != null)
				layer.AddSublayer (aView.layer);
			aView.ViewDidMoveToSuperview ();
			if (Window != null)
				aView.MovedToWindow ();
			DidAddSubview (aView);
		}

		internal void MovedToWindow ()
		{
			ViewDidMoveToWindow ();
			foreach (var v in subviews.ToArray ())
				v.MovedToWindow ();
		}

		public virtual void RemoveFromSuperview ()
		{
			if (superview == null)
				return;
			var parent = superview;
			parent.WillRemoveSubview (this);
			parent.subviews.Remove (this);
			parent.constraints.RemoveAll (c => c.FirstItem == this || c.SecondItem == this);
			layer?.RemoveFromSuperLayer ();
			superview = null;
			if (NextResponder == parent)
				NextResponder = null;
			ViewDidMoveToSuperview ();
		}

		public virtual void DidAddSubview (NSView subview) { }
		public virtual void WillRemoveSubview (NSView subview) { }
		public virtual void ViewDidMoveToSuperview () { }
		public virtual void ViewDidMoveToWindow () { }

		public virtual NSView ViewWithTag (nint aTag)
		{
			if (Tag == aTag)
				return this;
			foreach (var v in subviews) {
				var found = v.ViewWithTag (aTag);
				if (found != null)
					return found;
			}
			return null;
		}

		public virtual nint Tag { get; set; } = -1;
		public virtual string Identifier { get; set; }
		public virtual string ToolTip { get; set; }

		public virtual bool Hidden { get; set; }
		public virtual bool IsHiddenOrHasHiddenAncestor => Hidden || (superview?.IsHiddenOrHasHiddenAncestor ?? false);
		public virtual nfloat AlphaValue { get; set; } = 1;
		public virtual bool IsOpaque => false;

		public virtual bool WantsLayer {
			get => wantsLayer;
			set {
				wantsLayer = value;
				if (value && layer == null)
					Layer = MakeBackingLayer ();
			}
		}

		public virtual CALayer MakeBackingLayer () => new CALayer ();

		public virtual CALayer Layer {
			get => layer;
			set {
				layer?.RemoveFromSuperLayer ();
				layer = value;
				if (layer != null) {
					layer.Frame = new CGRect (CGPoint.Empty, frame.Size);
					if (superview?.layer != null)
						superview.layer.AddSublayer (layer);
					foreach (var v in subviews)
						if (v.layer != null)
							layer.AddSublayer (v.layer);
				}
			}
		}

		public virtual bool NeedsDisplay { get; set; }
		public virtual bool NeedsLayout { get; set; }
		public virtual void SetNeedsDisplayInRect (CGRect invalidRect) => NeedsDisplay = true;
		public virtual void Display () { NeedsDisplay = false; }
		public virtual void DisplayIfNeeded () { NeedsDisplay = false; }
		public virtual void Layout () { NeedsLayout = false; }
		public virtual void LayoutSubtreeIfNeeded ()
		{
			if (NeedsLayout)
				Layout ();
			foreach (var v in subviews.ToArray ())
				v.LayoutSubtreeIfNeeded ();
		}

		public virtual CGSize IntrinsicContentSize => new CGSize (-1, -1);

		public virtual NSLayoutConstraint [] Constraints => constraints.ToArray ();
		public virtual void AddConstraint (NSLayoutConstraint constraint)
		{
			constraints.Add (constraint);
			constraint.Active = true;
			NeedsLayout = true;
		}
		public virtual void AddConstraints (NSLayoutConstraint [] constraints)
		{
			foreach (var c in constraints)
				AddConstraint (c);
		}
		public virtual void RemoveConstraint (NSLayoutConstraint constraint)
		{
			constraints.Remove (constraint);
			constraint.Active = false;
		}
		public virtual void RemoveConstraints (NSLayoutConstraint [] constraints)
		{
			foreach (var c in constraints)
				RemoveConstraint (c);
		}

		public virtual NSTrackingArea [] TrackingAreas () => trackingAreas.ToArray ();
		public virtual void AddTrackingArea (NSTrackingArea trackingArea) => trackingAreas.Add (trackingArea);
		public virtual void UpdateTrackingAreas () { }

		public virtual void ResetCursorRects () { }
		public virtual void AddCursorRect (CGRect aRect, NSCursor cursor) => cursorRects.Add ((aRect, cursor));
		public virtual void RemoveCursorRect (CGRect aRect, NSCursor cursor) => cursorRects.Remove ((aRect, cursor));

		public virtual bool AcceptsFirstMouse (NSEvent theEvent) => false;
		public override bool AcceptsFirstResponder () => false;

		/// <summary>The deepest visible subview under the point (in the superview's coordinates), or null.</summary>
		public virtual NSView HitTest (CGPoint aPoint)
		{
			if (Hidden || !frame.Contains (aPoint))
				return null;
			var local = new CGPoint (aPoint.X - frame.X + bounds.X, aPoint.Y - frame.Y + bounds.Y);
			for (int i = subviews.Count - 1; i >= 0; i--) {
				var hit = subviews [i].HitTest (local);
				if (hit != null)
					return hit;
			}
			return this;
		}

		CGPoint ToWindow (CGPoint p)
		{
			for (var v = this; v != null; v = v.superview)
				p = new CGPoint (p.X - v.bounds.X + v.frame.X, p.Y - v.bounds.Y + v.frame.Y);
			return p;
		}

		CGPoint FromWindow (CGPoint p)
		{
			var chain = new List<NSView> ();
			for (var v = this; v != null; v = v.superview)
				chain.Add (v);
			for (int i = chain.Count - 1; i >= 0; i--)
				p = new CGPoint (p.X - chain [i].frame.X + chain [i].bounds.X, p.Y - chain [i].frame.Y + chain [i].bounds.Y);
			return p;
		}

		public virtual CGPoint ConvertPointFromView (CGPoint aPoint, NSView aView) => FromWindow (aView == null ? aPoint : aView.ToWindow (aPoint));

		public virtual CGRect VisibleRect () => bounds;

		public virtual NSScrollView EnclosingScrollView {
			get {
				for (var v = superview; v != null; v = v.superview)
					if (v is NSScrollView s)
						return s;
				return null;
			}
		}

		public virtual bool ScrollRectToVisible (CGRect aRect)
		{
			var clip = superview as NSClipView;
			if (clip == null)
				return false;
			clip.ScrollToPoint (aRect.Location);
			return true;
		}

		readonly List<string> draggedTypes = new List<string> ();
		public virtual void RegisterForDraggedTypes (string [] newTypes) => draggedTypes.AddRange (newTypes);

		/// <summary>Promised files can't be dragged anywhere here: no drag starts (false).</summary>
		public virtual bool DragPromisedFilesOfTypes (string [] typeArray, CGRect aRect, NSObject sourceObject, bool slideBack, NSEvent theEvent) => false;

		/// <summary>The animator proxy: here the view itself, so changes apply at once.</summary>
		public virtual NSObject Animator => this;

		public virtual NSObject AnimationFor (NSString key) => null;

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
		}
	}
}
