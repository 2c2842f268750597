// Stand-in for AppKit.NSHelpManager (context help shown as tooltips: printed as "[help] text"),
// NSGraphics (drawing functions: nothing is drawn here) and NSNib (no nib files load here).
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSHelpManager", true)]
	public partial class NSHelpManager : NSObject
	{
		static readonly NSHelpManager shared = new NSHelpManager ();
		readonly Dictionary<NSObject, NSAttributedString> contexts = new Dictionary<NSObject, NSAttributedString> ();

		protected internal NSHelpManager (IntPtr handle) : base (handle) { }
		NSHelpManager () { }

		public static NSHelpManager SharedHelpManager () => shared;

		public virtual void SetContext (NSAttributedString attrString, NSObject theObject) => contexts [theObject] = attrString;
		public virtual NSAttributedString Context (NSObject theObject) => contexts.TryGetValue (theObject, out var s) ? s : null;
		public virtual void RemoveContext (NSObject theObject) => contexts.Remove (theObject);

		public virtual bool ShowContext (NSObject theObject, CGPoint point)
		{
			var text = Context (theObject);
			if (text == null)
				return false;
			StandIn.Show ("help", text.Value);
			return true;
		}
	}

	public static partial class NSGraphics
	{
		public static void RectFill (CGRect aRect) { }
		public static void RectFill (CGRect aRect, NSCompositingOperation op) { }
		public static void FrameRect (CGRect aRect) { }
		public static void FrameRect (CGRect aRect, nfloat frameWidth, NSCompositingOperation op) { }
	}

	[Register ("NSNib", true)]
	public partial class NSNib : NSObject
	{
		protected internal NSNib (IntPtr handle) : base (handle) { }
		public NSNib (string nibName, NSBundle bundle) { Name = nibName; }
		public string Name { get; }
	}
}
