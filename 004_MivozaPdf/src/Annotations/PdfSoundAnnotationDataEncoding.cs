// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Encoding of the samples of a sound.
	/// </summary>
	public enum PdfSoundAnnotationDataEncoding
	{
		Raw,
		Signed,
		MuLaw,
		ALaw,
	}
}
