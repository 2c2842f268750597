/*
 * Recursively walks up the superview chain and returns the nearest ancestor of type A, or null
 * once the root is reached.
 */
using AppKit;

namespace merged
{
	public static class ActivityResolver
	{
		public static A ResolveTextFile<A>(this NSView view) where A : NSView
		{
			if (view.Superview == null)
			{
				return default(A);
			}
			A parent;
			if ((parent = (view.Superview as A)) != null)
			{
				return parent;
			}
			return view.Superview.ResolveTextFile<A>();
		}
	}
}
