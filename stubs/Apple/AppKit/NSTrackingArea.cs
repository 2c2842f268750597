// Stand-in for AppKit.NSTrackingArea: a rectangle of a view whose mouse events go to an owner.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSTrackingArea", true)]
	public partial class NSTrackingArea : NSObject
	{
		protected internal NSTrackingArea (IntPtr handle) : base (handle) { }
		public NSTrackingArea (CGRect rect, NSTrackingAreaOptions options, NSObject owner, NSDictionary userInfo)
		{
			Rect = rect;
			Options = options;
			Owner = owner;
			UserInfo = userInfo;
		}

		public virtual CGRect Rect { get; }
		public virtual NSTrackingAreaOptions Options { get; }
		public virtual NSObject Owner { get; }
		public virtual NSDictionary UserInfo { get; }
	}
}
