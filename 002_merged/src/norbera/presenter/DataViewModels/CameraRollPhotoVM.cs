using SQLite;
using norbera.presenter.Exceptions;
using System.Net.Http;
using norbera.presenter.LinkedData;
using norbera.presenter.Services;
using norbera.model;
using norbera.presenter.Models;

namespace norbera.presenter.DataViewModels
{
	/// <summary>
	/// Builds on ImageVM rather than FileVM; the tag supplies its singular, plural and display
	/// names.
	/// </summary>
	[DVMTag("camera roll photo", "camera roll photos", "Camera roll photos")]
	public class CameraRollPhotoVM : ImageVM
	{
		public CameraRollPhotoVM (merged.IconService iconService) : base(iconService)
		{
		}
	}
}
