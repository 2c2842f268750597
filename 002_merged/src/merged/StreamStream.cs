using System;
using Foundation;
using AppKit;
using CoreGraphics;
using EVDANOR;

namespace merged
{
	/// <summary>
	/// The overview grid's section header: the reusable view that ToolboxOptions dequeues for the
	/// grid layout's header kind and that OverviewTabController registers. It shows its section's
	/// title in one label.
	/// </summary>
	sealed class StreamStream : EVDANORCollectionViewReusableView
	{
		readonly NSTextField title = NSTextField.CreateLabel ("");

		// Called when the collection view makes a header of the registered class
		public StreamStream (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		public StreamStream ()
		{
			Initialize ();
		}

		void Initialize ()
		{
			title.Frame = new CGRect (10, 0, 400, 30);
			AddSubview (title);
		}

		public string ToggleRegistry {
			get { return title.StringValue; }
			set { title.StringValue = value; }
		}
	}
}
