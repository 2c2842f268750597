/*
 * Recursive extension that climbs the superview chain and returns the nearest ancestor of type A,
 * or null.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace merged {
	public static class ContextConverter {
		public static A GetParentOfType<A>(this NSView view) where A : NSView
		{
			if (view.Superview == null)
				return null;
			if (view.Superview is A)
				return view.Superview as A;
			return view.Superview.GetParentOfType<A>();
		}
	}
}
