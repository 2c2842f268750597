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
	/// Sounds add nothing to FileVM; the tag alone gives them their own names.
	/// </summary>
	[DVMTag("sound", "sounds", "Sounds")]
	public class SoundVM : FileVM
	{
		public SoundVM (merged.IconService iconService) : base(iconService)
		{
		}
	}
}
