// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Which fields a signature locks.
	/// </summary>
	public enum PdfSignatureLockType
	{
		All,
		Include,
		Exclude,
	}
}
