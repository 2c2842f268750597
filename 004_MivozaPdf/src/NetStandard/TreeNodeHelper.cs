/*
 * Holds what a parser shares with every nested parser it creates. That covers the resource
 * dictionary used for name lookup, which form parsing swaps and restores, and per-font caches of
 * registries and metrics keyed by font dictionary. Encodings and extraction options stay null
 * until set, and null options turn off bounds filtering.
 */
using System.Collections.Generic;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core.Encodings;
namespace Mivoza.Pdf.NetStandard
{
	// Parsing context: current resources and the fonts cached while parsing
	internal class TreeNodeHelper
	{
		private PdfCosDictionary resources;
		private Dictionary<PdfCosDictionary, RegistryDictionary> fontRegistries;
		private Dictionary<PdfCosDictionary, PdfFontMetrics> fontMetrics;

		// encodings used when reading fonts
		private PdfEncodingCollection encodings;
		private PdfTextExtractionOptions extractionOptions;
		internal TreeNodeHelper(PdfCosDictionary resources)
		{
			this.resources = resources;
			fontRegistries = new Dictionary<PdfCosDictionary, RegistryDictionary>();
			fontMetrics = new Dictionary<PdfCosDictionary, PdfFontMetrics>();
		}
		internal PdfCosDictionary ShowReference
		{
			get
			{
				return this.resources;
			}
			set
			{
				this.resources = value;
			}
		}
		internal Dictionary<PdfCosDictionary, RegistryDictionary> SelectMenuItem
		{
			get
			{
				return this.fontRegistries;
			}
		}
		internal Dictionary<PdfCosDictionary, PdfFontMetrics> CopyResource
		{
			get
			{
				return this.fontMetrics;
			}
		}
		internal PdfEncodingCollection SaveStore
		{
			get
			{
				return this.encodings;
			}
			set
			{
				this.encodings = value;
			}
		}
		internal PdfTextExtractionOptions DetachDockingPane
		{
			get
			{
				return this.extractionOptions;
			}
			set
			{
				this.extractionOptions = value;
			}
		}
	}
}
