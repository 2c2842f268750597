/*
 * Extends a formatted text block with one extra character value, which is carried over when the
 * block is copied or cut into sub-blocks.
 */
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;

namespace Mivoza.Pdf.NetStandard
{
	internal class StoreSite : PdfFormattedTextBlock
	{
		char character = '\0';

		internal StoreSite()
			: base("")
		{
		}

		internal StoreSite(string text)
			: base(text)
		{
		}

		internal StoreSite(string text, PdfFont font)
			: base(text, font)
		{
		}

		internal StoreSite(StoreSite source)
			: base(source)
		{
			this.character = source.character;
		}

		internal char BatchBuildTemplate
		{
			get { return this.character; }
			set { this.character = value; }
		}

		internal override PdfFormattedTextBlock CreateSubBlock(int startIndex, int length)
		{
			// Built from this block so the character stays, then only the text is replaced by the
			// requested slice; Substring throws if the range leaves the text.
			return new StoreSite(this)
			{
				Text = this.Text.Substring(startIndex, length)
			};
		}
	}
}
