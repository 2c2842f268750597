/*
 * Collects the standard structure type names as string constants, pairing readable C# identifiers
 * with the short names stored in PDF, for example Paragraph is "P" and TableOfContentsItem is
 * "TOCI". The values carry no leading slash; PdfStructureElement.Type adds one on write, so these
 * constants can be passed to Type as they are.
 */
namespace Mivoza.Pdf.LogicalStructure
{
	/// <summary>
	/// Holds only const fields and no instance state; members are used through the class name.
	/// </summary>
	public class PdfStandardStructureTypes
	{
		public const string Document = "Document";

		public const string DocumentFragment = "DocumentFragment";

		public const string Part = "Part";

		/// <summary>
		/// Several constants abbreviate: Article is "Art", Section is "Sect", Subdivision is "Sub",
		/// Label is "Lbl" and Annotation is "Annot", so use the constant rather than the
		/// identifier's spelling.
		/// </summary>
		public const string Article = "Art";

		public const string Section = "Sect";

		public const string BlockQuote = "BlockQuote";

		public const string Quote = "Quote";

		public const string TableOfContents = "TOC";

		public const string TableOfContentsItem = "TOCI";

		public const string Reference = "Reference";

		public const string Index = "Index";

		public const string NonStructuralElement = "NonStruct";

		public const string Div = "Div";

		public const string Aside = "Aside";

		public const string Paragraph = "P";

		public const string Heading1 = "H1";

		public const string Heading2 = "H2";

		public const string Heading3 = "H3";

		public const string Heading4 = "H4";

		public const string Heading5 = "H5";

		public const string Heading6 = "H6";

		/// <summary>
		/// Heading is the unnumbered form, beside the numbered Heading1 through Heading6.
		/// </summary>
		public const string Heading = "H";

		public const string Title = "Title";

		public const string FENote = "FENote";

		public const string Subdivision = "Sub";

		public const string Label = "Lbl";

		public const string Emphasis = "Em";

		public const string Strong = "Strong";

		public const string Span = "Span";

		public const string Note = "Note";

		public const string Code = "Code";

		public const string Link = "Link";

		public const string Annotation = "Annot";

		public const string Form = "Form";

		public const string Ruby = "Ruby";

		public const string RubyBaseText = "RB";

		public const string RubyAnnotationText = "RT";

		public const string RubyPunctuation = "RP";

		public const string Warichu = "Warichu";

		public const string WarichuText = "WT";

		public const string WarichuPunctuation = "WP";

		public const string List = "L";

		public const string ListItem = "LI";

		public const string ListItemBody = "LBody";

		public const string Table = "Table";

		public const string TableRow = "TR";

		public const string TableHeaderCell = "TH";

		public const string TableDataCell = "TD";

		public const string TableHeader = "THead";

		public const string TableBody = "TBody";

		public const string TableFooter = "TFoot";

		public const string Caption = "Caption";

		public const string Figure = "Figure";

		public const string Formula = "Formula";

		public const string Artifact = "Artifact";
	}
}
