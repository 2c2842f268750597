// Missing from the tree; written from its callers.
namespace Mivoza.Pdf
{
	/// <summary>
	/// PDF version.
	/// </summary>
	public enum PdfVersion
	{
		Unknown,
		Version10,
		Version11,
		Version12,
		Version13,
		Version14,
		Version15,
		Version16,
		Version17,
		Version20,
	}
}
