// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Destinations
{
	/// <summary>
	/// How the viewer fits the target page.
	/// </summary>
	public enum PdfDestinationZoomMode
	{
		XYZ,
		Fit,
		FitH,
		FitV,
		FitR,
		FitB,
		FitBH,
		FitBV,
	}
}
