namespace Mivoza.Pdf.Standards
{
	/// <summary>
	/// PDF/UA compliant document formats.
	/// </summary>
	public enum PdfUAFormat
	{
		/// <summary>
		/// PDF/UA-1 compliance.
		/// </summary>
		PdfUA1
	}
}
