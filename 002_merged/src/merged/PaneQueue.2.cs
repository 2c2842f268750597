/*
 * Secure text field that, on each text change, passes the current value to ResolveTextFile
 * subscribers through a task scheduled by a shared handler, not inline. An AutoResetEvent is
 * signalled after each dispatch.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using System.Threading;
using System.Threading.Tasks;

namespace merged
{
	[Register ("AsyncTextField")]
	public sealed class PaneQueue : NSSecureTextField
	{
		Boolean nextLine;
		Boolean lastNode;
		private AutoResetEvent bpq = null;

		public event Action<System.String> ResolveTextFile;

		public PaneQueue (IntPtr handle) : base (handle)
		{
			setupControl ();
		}

		[Export ("initWithCoder:")]
		public PaneQueue (NSCoder coder) : base (coder)
		{
			setupControl ();
		}

		public PaneQueue ()
		{
			setupControl ();
		}

		[Export ("initWithFrame:")]
		public PaneQueue (CGRect frameRect) : base (frameRect)
		{
			setupControl ();
		}


		private void setupControl ()
		{
			nextLine = false;
			lastNode = false;
			bpq = new AutoResetEvent (false);
		}

		public override void DidChange (NSNotification notification)
		{
			// nextLine is true only while SplitCommand runs, so this branch handles a change that
			// arrives mid-dispatch by queuing a task that waits on bpq; lastNode stops a nested
			// repeat.
			if (nextLine)
			{
				if (lastNode)
					return;

				lastNode = true;
				RunOnThreadHandler (new NetworkContext (EditProject));
				lastNode = false;
			}

			SplitCommand ();
		}

		private void SplitCommand ()
		{
			var term = new DockingPaneToken ();
			term.bps = this;
			nextLine = true;
			// The text is captured now, so the handler receives this change's value even if the
			// field changes before the task runs.
			term.nextLine = StringValue;
			RunOnThreadHandler (new NetworkContext (term.ResolveTextFile));
			var isResult =  bpq.Set ();
			nextLine = false;
		}

		private Task RunOnThreadHandler (NetworkContext a)
		{
			return ((IconStream.nextLine.threadHandler as BitmapCollection).UncheckSelection (a, (TaskScheduler) null));
		}

		private sealed class DockingPaneToken
		{

			public System.String nextLine;
			public PaneQueue bps;

			internal void ResolveTextFile ()
			{
				bps.ResolveTextFile (nextLine);
			}
		}



		private void EditProject ()
		{
			var isResult =  bpq.WaitOne ();
		}
	}
}
