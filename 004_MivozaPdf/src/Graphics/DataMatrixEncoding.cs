// Data encodings of the DataMatrix barcode; missing from the tree, written from its caller
// (PdfDataMatrixBarcode, which picks the encoder by it).
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Encoding of the data in a DataMatrix barcode.
	/// </summary>
	public enum DataMatrixEncoding
	{
		/// <summary>Chosen from the data.</summary>
		Default,

		/// <summary>ASCII encoding, digit pairs packed.</summary>
		ASCII,

		/// <summary>Digits only.</summary>
		Numeric,

		/// <summary>Bytes.</summary>
		Base256
	}
}
