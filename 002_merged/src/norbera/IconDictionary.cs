/*
 * Base table cell view that binds to one ToolbarToken and redraws through the abstract
 * FormatMenuItem on the main thread each time that token raises its event.
 */
using System;
using AppKit;
using Foundation;

namespace norbera
{
	public abstract class IconDictionary : NSTableCellView
	{
		protected ToolbarToken toolBar;

		protected abstract void FormatMenuItem(ToolbarToken toolBar);

		public IconDictionary(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public IconDictionary(NSCoder coder) : base(coder)
		{
		}

		public void ConnectLine(ToolbarToken currentFeed)
		{
			if (toolBar != null)
			{
				// Detach from the previously bound token so its events stop redrawing this cell.
				toolBar.FormatMenuItem -= FormatMenuItem;
			}
			toolBar = currentFeed;
			toolBar.FormatMenuItem += FormatMenuItem;
			// Draw right away instead of waiting for the first event.
			FormatMenuItem();
		}

		private void FormatMenuItem()
		{
			InvokeOnMainThread(ConnectLine);
		}

		void ConnectLine()
		{
			if (toolBar == null)
			{
				return;
			}

			FormatMenuItem(toolBar);
		}
	}
}
