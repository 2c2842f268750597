// Text search options; missing from the tree, written from its caller (PdfContentExtractor.SearchText
// and ExtractWords, which combine and test them as flags).
using System;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Options of a text search.
	/// </summary>
	[Flags]
	public enum PdfTextSearchOptions
	{
		/// <summary>Letters match whatever their case.</summary>
		CaseInsensitiveSearch = 0,

		/// <summary>Letters match only in the same case.</summary>
		CaseSensitiveSearch = 1,

		/// <summary>Only whole words match.</summary>
		WholeWordSearch = 2,

		/// <summary>The searched text is a regular expression.</summary>
		RegExSearch = 4,

		/// <summary>No space is put between the lines of the page text.</summary>
		IgnoreNewLineSpace = 8
	}
}
