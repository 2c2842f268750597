// Stand-in for Foundation.NSThread: the main thread is the one that started NSApplication's loop.
using System;
using System.Threading;

namespace Foundation
{
	[Register ("NSThread", true)]
	public partial class NSThread : NSObject
	{
		[ThreadStatic] static NSThread current;

		public static NSThread Current => current ?? (current = new NSThread ());

		public static NSThread MainThread { get; internal set; }

		public bool IsMainThread => AppKit.NSApplication.IsOnMainThread;

		public static bool IsMain => AppKit.NSApplication.IsOnMainThread;

		public static void SleepFor (double seconds) => Thread.Sleep (TimeSpan.FromSeconds (seconds));
	}
}
