// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Destinations
{
	/// <summary>
	/// Kind of destination.
	/// </summary>
	public enum PdfDestinationType
	{
		PageDirectDestination,
		PageNumberDestination,
		NamedDestination,
	}
}
