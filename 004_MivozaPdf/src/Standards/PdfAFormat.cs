namespace Mivoza.Pdf.Standards
{
	/// <summary>
	/// PDF/A compliant document formats.
	/// </summary>
	public enum PdfAFormat
	{
		/// <summary>
		/// Level B (basic) compliance in accordance with PDF 1.4.
		/// </summary>
		PdfA1b,
		/// <summary>
		/// Level A (accessible) compliance in accordance with PDF 1.7.
		/// </summary>
		PdfA2a,
		/// <summary>
		/// Level B (basic) compliance in accordance with PDF 1.7.
		/// </summary>
		PdfA2b,
		/// <summary>
		/// Level U (Unicode) compliance in accordance with PDF 1.7.
		/// </summary>
		PdfA2u,
		/// <summary>
		/// Level A (accessible) in accordance with PDF 1.7. Indicates that the document can have any embedded file of any format.
		/// </summary>
		PdfA3a,
		/// <summary>
		/// Level B (basic) in accordance with PDF 1.7. Indicates that the document can have any embedded file formats.
		/// </summary>
		PdfA3b,
		/// <summary>
		/// Level U (Unicode) in accordance with PDF 1.7. Indicates that the document can have any embedded file formats.
		/// </summary>
		PdfA3u
	}
}
