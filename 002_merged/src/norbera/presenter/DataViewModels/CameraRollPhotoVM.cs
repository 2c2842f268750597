/*
 * An image view model tagged for camera roll photos. It only passes its IconService on to ImageVM.
 */
using SQLite;
using System.Net.Http;

namespace norbera.presenter.DataViewModels
{
	[DVMTag("camera roll photo", "camera roll photos", "Camera roll photos")]
	public class CameraRollPhotoVM : ImageVM
	{
		public CameraRollPhotoVM (merged.IconService iconService) : base(iconService)
		{
		}
	}
}
