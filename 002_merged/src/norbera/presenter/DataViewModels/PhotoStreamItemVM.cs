using merged;

namespace norbera.presenter.DataViewModels
{
	/// <summary>
	/// A photo of the shared photo stream (written from its callers): an image read from one
	/// backup record.
	/// </summary>
	[DVMTag("photo stream photo", "photo stream photos", "Photo stream")]
	public class PhotoStreamItemVM : ImageVM
	{
		public PhotoStreamItemVM (IconService iconService) : base(iconService)
		{
		}
	}
}
