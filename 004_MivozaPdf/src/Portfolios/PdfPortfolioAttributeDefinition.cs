// One field of a portfolio schema (a /CollectionField dictionary); missing from the tree, written
// from its callers (PdfPortfolioAttributeDefinitions).
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Portfolios
{
	/// <summary>
	/// Describes one attribute (column) of a portfolio.
	/// </summary>
	public class PdfPortfolioAttributeDefinition
	{
		private static readonly string[] subtypes = { "/S", "/D", "/N", "/F", "/Desc", "/ModDate", "/CreationDate", "/Size" };

		private PdfCosDictionary cosDictionary;

		/// <summary>
		/// A field of the given type shown under the given name.
		/// </summary>
		public PdfPortfolioAttributeDefinition(PdfPortfolioAttributeDefinitionType type, string name)
		{
			cosDictionary = new PdfCosDictionary();
			cosDictionary[PdfNames.Type] = PdfNames.GetMatchingName("/CollectionField");
			cosDictionary[PdfNames.Subtype] = PdfNames.GetMatchingName(subtypes[(int)type]);
			cosDictionary[PdfNames.N] = new PdfCosString(name);
		}

		internal PdfPortfolioAttributeDefinition(PdfCosDictionary cosDictionary)
		{
			this.cosDictionary = cosDictionary;
		}

		internal PdfCosDictionary CosObject
		{
			get { return cosDictionary; }
		}

		/// <summary>
		/// The name shown for the field.
		/// </summary>
		public string Name
		{
			get { return cosDictionary.ExtractRegistry("/N", ""); }
		}

		/// <summary>
		/// The field's type; Unknown for a subtype not listed.
		/// </summary>
		public PdfPortfolioAttributeDefinitionType Type
		{
			get { return (PdfPortfolioAttributeDefinitionType)System.Array.IndexOf(subtypes, cosDictionary.ExtractRegistry("/Subtype", "")); }
		}
	}
}
