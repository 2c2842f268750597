// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.DigitalSignatures
{
	/// <summary>
	/// Digest algorithm of a signature.
	/// </summary>
	public enum PdfDigitalSignatureDigestAlgorithm
	{
		Unknown,
		Sha1,
		Sha256,
		Sha384,
		Sha512,
	}
}
