// Stand-in for AppKit.NSCursor: the system cursors; the current one is kept (nothing is shown).
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSCursor", true)]
	public partial class NSCursor : NSObject
	{
		protected internal NSCursor (IntPtr handle) : base (handle) { }
		public NSCursor (NSImage newImage, CGPoint aPoint) { Image = newImage; HotSpot = aPoint; }
		NSCursor (string name) { Name = name; }

		public string Name { get; }
		public virtual NSImage Image { get; }
		public virtual CGPoint HotSpot { get; }

		public static NSCursor ArrowCursor { get; } = new NSCursor ("arrow");
		public static NSCursor PointingHandCursor { get; } = new NSCursor ("pointingHand");
		public static NSCursor CurrentCursor { get; private set; } = ArrowCursor;

		public virtual void Set () => CurrentCursor = this;
		public virtual void Push () => CurrentCursor = this;
		public virtual void Pop () => CurrentCursor = ArrowCursor;
		public static void Hide () { }
		public static void Unhide () { }
		public override string Description => Name ?? "image cursor";
	}
}
