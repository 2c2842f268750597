/*
 * A file view model tagged for videos. It adds only a public albums array and passes its
 * IconService to FileVM.
 */
using SQLite;
using System.Net.Http;

namespace norbera.presenter.DataViewModels
{
	[DVMTag("video", "videos", "Videos")]
	public class VideoVM : FileVM
	{
		public string[] albums;

		public VideoVM (merged.IconService iconService) : base(iconService)
		{
		}
	}
}
