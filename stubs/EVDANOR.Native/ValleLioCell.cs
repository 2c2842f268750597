// Stand-in for the native ValleLioCell, ValleLioReusableView and ValleLioLayoutAttributes: the state
// the collection view keeps on each cell and header or footer view (reuse identifier, index path or
// kind, selection, content view) and the frame a layout gives an item.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace EVDANOR.Native
{
	[NativeClass ("ValleLioReusableView")]
	public class ValleLioReusableView : NativeObject
	{
		[Export ("initWithCoder:")]
		public IntPtr InitWithCoder (IntPtr coder) => Self;

		[Export ("initWithFrame:")]
		public IntPtr InitWithFrame (CGRect frame) => Self;

		public string ReuseIdentifier { [Export ("reuseIdentifier")] get; set; }

		public string Kind { [Export ("kind")] get; set; }

		public nint Section { get; set; }

		[Export ("prepareForReuse")]
		public void PrepareForReuse () { }
	}

	[NativeClass ("ValleLioCell")]
	public class ValleLioCell : ValleLioReusableView
	{
		public NSObject ContentView { [Export ("contentView")] get; [Export ("setContentView:")] set; }

		public NSIndexPath IndexPath { [Export ("indexPath")] get; set; }

		public bool Selected { [Export ("selected")] get; [Export ("setSelected:")] set; }

		[Export ("setSelected:animated:")]
		public void SetSelected (bool selected, bool animate) => Selected = selected;
	}

	[NativeClass ("ValleLioLayoutAttributes")]
	public class ValleLioLayoutAttributes : NativeObject
	{
		public CGRect Frame { [Export ("frame")] get; [Export ("setFrame:")] set; }

		public nfloat Alpha { [Export ("alpha")] get; [Export ("setAlpha:")] set; } = 1;

		public nint ZIndex { [Export ("zIndex")] get; [Export ("setZIndex:")] set; }

		public static IntPtr Make (CGRect frame, nint zIndex)
		{
			var handle = Native.Alloc ("ValleLioLayoutAttributes");
			var peer = (ValleLioLayoutAttributes) Runtime.GetPeer (handle);
			peer.Frame = frame;
			peer.ZIndex = zIndex;
			return handle;
		}
	}
}
