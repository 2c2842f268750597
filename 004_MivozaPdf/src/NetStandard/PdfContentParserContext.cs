/*
 * Holds state shared by a parser and every nested form parser: the current resources, which a form
 * swaps in and back, and per-font-dictionary caches of EmulatorInfo extractors and metrics. Both
 * caches start empty and are filled as fonts are selected. Encodings and ExtractionOptions stay
 * null until set; with no options, layout skips area filtering.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Holds the resources, font data and options used while parsing a content stream.
	/// </summary>
	internal class PdfContentParserContext
	{
		PdfCosDictionary resources;
		Dictionary<PdfCosDictionary, EmulatorInfo> fontExtractors;
		Dictionary<PdfCosDictionary, PdfFontMetrics> fontMetrics;
		PdfEncodingCollection encodings;
		PdfTextExtractionOptions extractionOptions;

		internal PdfContentParserContext(PdfCosDictionary initialResources)
		{
			resources = initialResources;
			fontExtractors = new Dictionary<PdfCosDictionary, EmulatorInfo>();
			fontMetrics = new Dictionary<PdfCosDictionary, PdfFontMetrics>();
		}

		internal PdfCosDictionary Resources
		{
			get { return resources; }
			set { resources = value; }
		}

		internal Dictionary<PdfCosDictionary, EmulatorInfo> FontExtractors
		{
			get { return fontExtractors; }
		}

		internal Dictionary<PdfCosDictionary, PdfFontMetrics> FontMetrics
		{
			get { return fontMetrics; }
		}

		internal PdfEncodingCollection Encodings
		{
			get { return encodings; }
			set { encodings = value; }
		}

		internal PdfTextExtractionOptions ExtractionOptions
		{
			get { return extractionOptions; }
			set { extractionOptions = value; }
		}
	}	
}
