namespace Mivoza.Pdf.Portfolios
{
	/// <summary>
	/// Collection display mode.
	/// </summary>
	public enum PdfPortfolioDisplayMode
	{
		/// <summary>
		/// Details.
		/// </summary>
		Details,
		/// <summary>
		/// Tile.
		/// </summary>
		Tile,
		/// <summary>
		/// Hide all attributes.
		/// </summary>
		Hidden
	}
}
