/*
 * Holds display fields for one app entry, copied from an AppData, and loads the icon through a
 * queued callback that sets Icon and then invokes PropertyChanged.
 */
using System;
using Foundation;
using AppKit;
using merged;

namespace norbera
{
	public sealed class StreamContext
	{
		public LineLayout PropertyChanged { get; set; }
		public presenter.DataViewModels.AppData AsyncData { get; set; }

		public string StoreUrl { get; set; }
		public string Name { get; set; }
		public string Domain { get; set; }
		public NSImage Icon { get; set; }

		public StreamContext(presenter.DataViewModels.AppData appData)
		{
			// Start with a do-nothing callback so Invoke has a target when no listener has been
			// assigned.
			PropertyChanged = new LineLayout(() => { });
			AsyncData = appData;

			// Text fields are filled at once, but Icon stays null until the queued load finishes.
			LoadAppData();
		}

		void LoadAppData()
		{
			Name = AsyncData.AppName;
			Domain = AsyncData.Id;
			StoreUrl = AsyncData.StoreUrl;

			LoadImage();
		}

		void LoadImage()
		{
			EditorOptions.ThreadHandler.CheckPage(new LineLayout(() =>
			{
				var img = LineHelper.FormatMenuItem(AsyncData.AppIcon, ToolboxQueue.cou);
				// Check if image was obtained
				if (img == null)
				{
					//No image was obtained. Load the default
					img = NSBundle.MainBundle.ImageForResource(WindowSite.FormatMenuItem(0x206F4));
				}
				// Update UI
				DriveQueue.FormatMenuItem(new Action(() =>
				{
					Icon = img;
					// Icon is assigned just before this call, so listeners can read the new image
					// here.
					PropertyChanged.Invoke();
				}));
			}));
		}
	}
}
