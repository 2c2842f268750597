using SQLite;
using norbera.presenter.Exceptions;
using System.Net.Http;
using norbera.presenter.LinkedData;
using norbera.presenter.Services;
using norbera.model;
using norbera.presenter.Models;

namespace norbera.presenter.DataViewModels
{
	[DVMTag("video", "videos", "Videos")]
	public class VideoVM : FileVM
	{
		/// <summary>
		/// The constructor never sets this, so it stays null until assigned.
		/// </summary>
		public string[] albums;

		public VideoVM (merged.IconService iconService) : base(iconService)
		{
		}
	}
}
