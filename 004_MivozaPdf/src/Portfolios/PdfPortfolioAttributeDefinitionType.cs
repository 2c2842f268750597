using System;

namespace Mivoza.Pdf.Portfolios
{
	/// <summary>
	/// Type of a portfolio attribute definition.
	/// </summary>
	public enum PdfPortfolioAttributeDefinitionType
	{
		/// <summary>
		/// No type.
		/// </summary>
		NoType = -2,
		/// <summary>
		/// Unknown type.
		/// </summary>
		Unknown = -1,
		/// <summary>
		/// Text value.
		/// </summary>
		String = 0,
		/// <summary>
		/// Date value.
		/// </summary>
		Date = 1,
		/// <summary>
		/// Numeric value.
		/// </summary>
		Number = 2,
		/// <summary>
		/// File name.
		/// </summary>
		FileName = 3,
		/// <summary>
		/// Description.
		/// </summary>
		Description = 4,
		/// <summary>
		/// Modification date.
		/// </summary>
		ModDate = 5,
		/// <summary>
		/// Creation date.
		/// </summary>
		CreationDate = 6,
		/// <summary>
		/// Size.
		/// </summary>
		Size = 7
	}
}
