using SQLite;
using System.Net.Http;

namespace norbera.presenter.DataViewModels
{
	/// <summary>
	/// Sounds add nothing to FileVM; the tag alone gives them their own names.
	/// </summary>
	[DVMTag("sound", "sounds", "Sounds")]
	public partial class SoundVM : FileVM
	{
		public SoundVM (merged.IconService iconService) : base(iconService)
		{
		}

		/// <summary>
		/// A sound whose file its owner sets later (a voicemail holds its recording apart).
		/// </summary>
		protected SoundVM ()
		{
		}
	}
}
