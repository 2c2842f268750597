using System.Collections.Generic;
using merged;

namespace norbera.presenter.DataViewModels
{
	/// <summary>
	/// One item of the photo library (written from its callers): its image, its video, or both,
	/// read from the photo library source that made it.
	/// </summary>
	[DVMTag("photo library item", "photo library items", "Photo library")]
	public class PhotoLibraryItemVM : DataViewModel
	{
		public ImageVM image;
		public VideoVM video;

		public PhotoLibraryItemVM (ProjectConverter source)
		{
			Source = source;
		}

		public ProjectConverter Source { get; }

		/// <summary>
		/// The item's files that exist: the video first, then the image.
		/// </summary>
		public IEnumerable<FileVM> FilesToDownload ()
		{
			if (video != null)
				yield return video;
			if (image != null)
				yield return image;
		}
	}
}
