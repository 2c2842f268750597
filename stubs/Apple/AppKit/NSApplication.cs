// Stand-in for AppKit.NSApplication: Init marks the main thread, Main runs a loop on it that executes
// what InvokeOnMainThread/BeginInvokeOnMainThread queue, until Terminate, or until it is idle with no
// window open. Before Init, work runs inline.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Register ("NSResponder", true)]
	public partial class NSResponder : NSObject
	{
		public NSResponder () { }
		protected NSResponder (NSObjectFlag t) : base (t) { }
		protected internal NSResponder (IntPtr handle) : base (handle) { }
	}

	[Register ("NSApplication", true)]
	public partial class NSApplication : NSResponder
	{
		static Thread mainThread;
		static readonly BlockingCollection<Action> queue = new BlockingCollection<Action> ();
		static volatile bool running;

		public static NSApplication SharedApplication { get; private set; }

		public static bool IsOnMainThread => mainThread == null || Thread.CurrentThread == mainThread;

		public static void Init ()
		{
			if (SharedApplication != null)
				return;
			mainThread = Thread.CurrentThread;
			NSThread.MainThread = NSThread.Current;
			SharedApplication = new NSApplication ();
		}

		public static void Main (string [] args)
		{
			Init ();
			SharedApplication.Run ();
		}

		public void Run ()
		{
			running = true;
			if (Delegate != null)
				Runtime.Send (Delegate.Handle, Selector.GetHandle ("applicationDidFinishLaunching:"), typeof (void), new NSNotification (NSApplication.DidFinishLaunchingNotification, this));
			// There is no user here: once the queue is idle and no window is open (none was shown,
			// or the last one closed), nothing is left to do and the loop ends.
			while (running) {
				if (queue.TryTake (out var action, 100))
					action ();
				else if (NoWindowOpen)
					running = false;
			}
		}

		static bool NoWindowOpen {
			get {
				lock (NSWindow.Open)
					return NSWindow.Open.Count == 0;
			}
		}

		public void Terminate (NSObject sender)
		{
			running = false;
			queue.Add (() => { });
		}

		public void Stop (NSObject sender) => Terminate (sender);

		public NSObject Delegate { get; set; }

		/// <summary>Shows the window as a modal one ("[modal] Title"); nobody is there to end it, so it answers at once (Stop).</summary>
		public virtual nint RunModalForWindow (NSWindow theWindow)
		{
			StandIn.Show ("modal", theWindow?.Title);
			theWindow?.MakeKeyAndOrderFront (this);
			return (nint) (long) NSModalResponse.Stop;
		}

		public virtual void StopModal () { }

		public virtual void EndSheet (NSWindow sheetWindow) => sheetWindow?.SheetParent?.EndSheet (sheetWindow);

		public static readonly NSString DidFinishLaunchingNotification = new NSString ("NSApplicationDidFinishLaunchingNotification");

		/// <summary>Runs the action on the main loop; waits for it when wait is true. Inline when already on the main thread or no loop runs.</summary>
		internal static void RunOnMainThread (Action action, bool wait)
		{
			if (IsOnMainThread || !running) {
				if (wait || IsOnMainThread)
					action ();
				else
					ThreadPool.QueueUserWorkItem (_ => action ());
				return;
			}
			if (!wait) {
				queue.Add (action);
				return;
			}
			Exception error = null;
			using (var done = new ManualResetEventSlim ()) {
				queue.Add (() => {
					try { action (); } catch (Exception e) { error = e; } finally { done.Set (); }
				});
				done.Wait ();
			}
			if (error != null)
				throw error;
		}
	}
}
