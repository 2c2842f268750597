// Stand-in for AppKit.NSAnimationContext: there is nothing to animate here, so changes apply at once and the
// completion handler runs right after them.
using System;
using Foundation;

namespace AppKit
{
	[Register ("NSAnimationContext", true)]
	public partial class NSAnimationContext : NSObject
	{
		protected internal NSAnimationContext (IntPtr handle) : base (handle) { }
		NSAnimationContext () { }

		public static NSAnimationContext CurrentContext { get; } = new NSAnimationContext ();

		public virtual double Duration { get; set; } = 0.25;

		public static void RunAnimation (Action<NSAnimationContext> changes, Action completionHandler)
		{
			changes?.Invoke (CurrentContext);
			completionHandler?.Invoke ();
		}

		public static void RunAnimation (Action<NSAnimationContext> changes) => RunAnimation (changes, null);
	}
}
