// Stand-in for the native EVDANORScrollView and EVDANORClipView: the scroll view shows the part of
// its document that its clip view's origin points at, as large as the view's frame; scrolling moves
// that origin within the document.
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace EVDANOR.Native
{
	[NativeClass ("EVDANORScrollView")]
	public class EVDANORScrollView : NativeObject
	{
		EVDANORClipView clip;

		[Export ("initWithCoder:")]
		public IntPtr InitWithCoder (IntPtr coder) => Self;

		[Export ("clipView")]
		public IntPtr ClipViewHandle () => Clip.Self;

		public EVDANORClipView Clip {
			get {
				if (clip == null) {
					clip = (EVDANORClipView) Runtime.GetPeer (Native.Alloc ("EVDANORClipView"));
					clip.Owner = this;
				}
				return clip;
			}
		}

		/// <summary>The size of the view's frame: what the clip view shows of the document.</summary>
		public CGSize ViewSize => (Runtime.GetNSObject (Self) as NSView)?.Frame.Size ?? CGSize.Empty;

		/// <summary>The size of the document; a scroll view without one shows only what fits.</summary>
		public virtual CGSize DocumentSize => ViewSize;

		/// <summary>The part of the document in view, in the document's (flipped) coordinates.</summary>
		public CGRect VisibleRect => new CGRect (Clip.Origin, ViewSize);

		/// <summary>Called when the clip view's origin moved.</summary>
		public virtual void BoundsChanged () { }
	}

	[NativeClass ("EVDANORClipView")]
	public class EVDANORClipView : NativeObject
	{
		public EVDANORScrollView Owner { get; set; }

		public CGPoint Origin { get; private set; }

		public nfloat DecelerationRate { [Export ("decelerationRate")] get; [Export ("setDecelerationRate:")] set; } = (nfloat) 0.88;

		[Export ("initWithCoder:")]
		public IntPtr InitWithCoder (IntPtr coder) => Self;

		/// <summary>
		/// Moves the origin the least that brings the rectangle into view (its top-left corner when
		/// it is larger than the view); true when the origin moved.
		/// </summary>
		[Export ("scrollRectToVisible:animated:")]
		public bool ScrollRectToVisible (CGRect rect, bool animated)
		{
			var view = Owner?.ViewSize ?? CGSize.Empty;
			nfloat x = Origin.X, y = Origin.Y;
			if (rect.GetMaxX () > x + view.Width)
				x = rect.GetMaxX () - view.Width;
			if (rect.GetMinX () < x)
				x = rect.GetMinX ();
			if (rect.GetMaxY () > y + view.Height)
				y = rect.GetMaxY () - view.Height;
			if (rect.GetMinY () < y)
				y = rect.GetMinY ();
			return ScrollTo (new CGPoint (x, y));
		}

		/// <summary>Sets the origin, kept inside the document; true when it moved.</summary>
		public bool ScrollTo (CGPoint origin)
		{
			var view = Owner?.ViewSize ?? CGSize.Empty;
			var document = Owner?.DocumentSize ?? view;
			var x = Math.Max (0, Math.Min ((double) origin.X, (double) (document.Width - view.Width)));
			var y = Math.Max (0, Math.Min ((double) origin.Y, (double) (document.Height - view.Height)));
			var moved = new CGPoint (x, y);
			if (moved == Origin)
				return false;
			Origin = moved;
			Owner?.BoundsChanged ();
			return true;
		}
	}
}
