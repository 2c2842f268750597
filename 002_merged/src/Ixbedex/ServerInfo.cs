/*
 * Wraps an AppData for display by copying its name, id and store URL in the constructor, then
 * passing LoadIcon to ImageCollection.ThreadHandler.RemoveDomain. LoadIcon falls back to a bundle
 * image when the converted icon is null. It then hands the Icon assignment and the PropertyChanged
 * call to OptionsOptions.ToggleRegistry.
 */
using AppKit;
using norbera.presenter.DataViewModels;
using norbera.presenter.Data;
using merged;

namespace Ixbedex
{
	/// <summary>
	/// A wrapper for displaying an AppData object in the UI
	/// </summary>
	public sealed class ServerInfo
	{
		private static ImageEditor imageEditor = new ImageEditor(5);

		public ServerInfo(AppData asyncData)
		{
			// An empty handler means PropertyChanged() can be called in LoadIcon without a null
			// check, unless a caller later sets it to null.
			PropertyChanged = delegate {};

			AsyncData = asyncData;
			LoadDetails();
		}
		
		public AssemblyToken
			PropertyChanged { get; set; }
		
		public AppData
			AsyncData { get; set; }
		
		/// <summary>
		/// Store URL of the app
		/// </summary>
		public string
			StoreUrl { get; set; }

		public string
			Name { get; set; }

		public string
			Domain { get; set; }

		public NSImage
			Icon { get; set; }
		
		void LoadDetails()
		{
			Name = AsyncData.AppName;
			Domain = AsyncData.Id;
			StoreUrl = AsyncData.StoreUrl;
			
			RequestIcon();
		}

		void RequestIcon()
		{
			ImageCollection.ThreadHandler.RemoveDomain(LoadIcon);
		}

		void LoadIcon()
		{
			var icon = QueueInvoker.ToggleRegistry(AsyncData.AppIcon, FunctionResolver.csm)
                       ?? Foundation.NSBundle.MainBundle.ImageForResource(
                       PartitionFactory.ToggleRegistry(143244));
			
			OptionsOptions.ToggleRegistry(() => {
				Icon = icon;
				PropertyChanged();
			});
		}
	}
}
