/*
 * Lays out one piece of text, which may need several fonts, as a one-paragraph PdfFormattedContent
 * with clickable URI links, then measures it, draws it, or splits it to fit a page. Each
 * constructor splits the text into font ranges with DirectoryToken.JoinCommand and cuts each range
 * at spaces and line breaks. It adds one text block per piece to the paragraph and attaches a
 * PdfUriAction wherever a link applies. Width is the measured text width capped at maxWidth, and
 * Height is the content height after wrapping to maxWidth plus padding above and below.
 * CloseComponent draws the stored content, and ViewMenu returns a new instance holding whatever
 * AddDomain yields for the remaining height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;
using merged;

namespace merged {
	/// <summary>
	/// One piece of text printed inside a PdfFormattedContent.
	/// By encapsulating the PdfFormattedContent, we are also able to calculate its width and height after initialization.
	/// </summary>
	sealed class VectorResolver : MemoryHelper {
		/// <summary>
		/// Measured width of the whole text, never more than maxWidth; for example a measure of 250
		/// with maxWidth 200 gives 200.
		/// </summary>
		public double Width { get; private set; }
		/// <summary>
		/// Wrapped content height plus padding on both sides; for example content 30 and padding 5
		/// give 40.
		/// </summary>
		public double Height { get; private set; }
		public new bool InSpeechBubble { get; private set; }
		public bool CanBeDisplayedAlone { get; private set; }

		PdfStringLayoutOptions pdfStringLayoutOptions;
		PdfFormattedContent pdfFormattedContent;
		PdfBrush textColor;

		/// <summary>
		/// Vertical padding, added once above the text when drawing and twice into Height.
		/// </summary>
		double padding;
		double maxWidth;

		private VectorResolver() { }

		/// <summary>
		/// Prints username in its fonts, then either appends text as a separate linked block or,
		/// with replace, links every username piece to text instead.
		/// </summary>
		public VectorResolver(
			string username, string text,
			PdfFont[] pdfFonts, PdfBrush textColor, double maxWidth, double padding,
			bool account, PdfStringLayoutOptions pdfStringLayoutOptions = null, bool waiting = true, bool replace = false) {
			this.textColor = textColor;
			CanBeDisplayedAlone = account;
			InSpeechBubble = waiting;
			this.padding = padding;
			this.pdfStringLayoutOptions = pdfStringLayoutOptions ?? new PdfStringLayoutOptions();

			// Split the first text into ranges by font
			DirectoryToken.PluginResolver[] fontRanges = DirectoryToken.JoinCommand(pdfFonts, username).ToArray();

			pdfFormattedContent = new PdfFormattedContent();

			var newParagraph = new PdfFormattedParagraph() { HorizontalAlign = this.pdfStringLayoutOptions.HorizontalAlign, SpacingAfter = 0, SpacingBefore = 0 };
			// Init must run after pdfFormattedContent exists; blocks added to newParagraph
			// afterwards still show, because the content holds this same paragraph object.
			Init(() => newParagraph);

			foreach (var fontRange in fontRanges) {
				// urlInitialized is the range start and userDataHandle its length here.
				string segment = username.Substring(fontRange.urlInitialized, fontRange.userDataHandle);
				PdfFont pdfFont = fontRange.childOutput.Length > 0 ? fontRange.childOutput[0] : pdfFonts[0];

				var splitText = DirectoryToken.QuoteBookmark(segment, ' ', '\r', '\n');
				foreach (var subText in splitText) {
					PdfFormattedTextBlock newTextBlock = new PdfFormattedTextBlock(subText, pdfFont) { TextColor = this.textColor };

					// With replace, every piece of username links to text, and text itself is
					// not printed.
					if (replace) {
						newTextBlock.Action = new PdfUriAction() { URI = text };
					}

					newParagraph.Blocks.Add(newTextBlock);
				}

			}

			// Append the linked text after the first text
			if (!replace) {
				PdfFormattedTextBlock postText = new(text, pdfFonts[0]) { TextColor = textColor };

				PdfUriAction newPdfUriAction = new PdfUriAction() {
					URI = text
				};

				postText.Action = newPdfUriAction;

				newParagraph.Blocks.Add(postText);
			}

			// The width is measured over username and text together, using the same fontRanges
			// that were computed for username alone.
			Width = Math.Min(DirectoryToken.DisposeOutline(username + text, fontRanges, pdfFonts[0]), maxWidth);

			// Wrapping to maxWidth must come before reading pdfFormattedContent.Height, because
			// the height depends on the line breaks.
			pdfFormattedContent.Wrap(maxWidth);
			this.maxWidth = maxWidth;
			Height = pdfFormattedContent.Height + padding * 2;
		}

		/// <summary>
		/// Prints text and links every part that falls inside a URL found by
		/// DirectoryToken.UpdateMethod; the popped FileLayout is the URL being matched, with
		/// urlInitialized as its start and userDataHandle as its end offset.
		/// </summary>
		public VectorResolver(
			string text,
			PdfFont[] pdfFonts, PdfBrush textColor, double maxWidth, double padding,
			bool account, PdfStringLayoutOptions pdfStringLayoutOptions = null, bool waiting = true) {
			this.textColor = textColor;
			CanBeDisplayedAlone = account;
			InSpeechBubble = waiting;
			this.padding = padding;
			this.pdfStringLayoutOptions = pdfStringLayoutOptions ?? new PdfStringLayoutOptions();

			// Stack of the URLs found in text
			Stack<DirectoryToken.FileLayout> validURLs = new(DirectoryToken.UpdateMethod(text));
			// Split text into ranges by font
			DirectoryToken.PluginResolver[] fontRanges = DirectoryToken.JoinCommand(pdfFonts, text).ToArray();

			pdfFormattedContent = new PdfFormattedContent();

			var newParagraph = new PdfFormattedParagraph() { HorizontalAlign = this.pdfStringLayoutOptions.HorizontalAlign, SpacingAfter = 0, SpacingBefore = 0 };
			Init(() => newParagraph);

			DirectoryToken.FileLayout current = validURLs.Count > 0 ? validURLs.Pop() : null;
			int lastIndex = 0;
			foreach (var fontRange in fontRanges) {
				string segment = text.Substring(fontRange.urlInitialized, fontRange.userDataHandle);
				PdfFont pdfFont = fontRange.childOutput.Length > 0 ? fontRange.childOutput[0] : pdfFonts[0];

				var splitText = DirectoryToken.QuoteBookmark(segment, ' ', '\r', '\n');
				foreach (var subText in splitText) {
					// lastIndex and newIndex are the start and end offsets of this piece in text.
					// They stay aligned only while the pieces of every range, taken in order,
					// cover each character.
					int newIndex = lastIndex + subText.Length;
					// When no URL is left, every remaining piece is printed plain.
					if (current == null) {
						newParagraph.Blocks.Add(new PdfFormattedTextBlock(subText, pdfFont) { TextColor = textColor });
					} else if (lastIndex < current.urlInitialized) {
						// Non-URL, keep searching
						if (newIndex > current.urlInitialized) {
							// URL intersects a part of this text, split
							string noUnderline = subText.Substring(0, current.urlInitialized - lastIndex);
							// The piece crosses the URL start: the prefix stays plain and the rest
							// is linked. For example, with lastIndex 0, a piece "x:http" and a URL
							// start of 2, the split gives "x:" and "http".
							string underline = subText.Substring(current.urlInitialized - lastIndex);
							newParagraph.Blocks.Add(new PdfFormattedTextBlock(noUnderline, pdfFont) { TextColor = textColor });
							newParagraph.Blocks.Add(new PdfFormattedTextBlock(underline, pdfFont) { TextColor = textColor, Action = new PdfUriAction() { URI = current.childOutput} });
						} else {
							// URL is after this text, do nothing
							newParagraph.Blocks.Add(new PdfFormattedTextBlock(subText, pdfFont) { TextColor = textColor });
						}
					} else if (newIndex <= current.userDataHandle) {
						// Just now we had a URL, create PdfUriAction
						newParagraph.Blocks.Add(new PdfFormattedTextBlock(subText, pdfFont) { TextColor = textColor, Action = new PdfUriAction() { URI = current.childOutput } });
					} else if (current.userDataHandle < lastIndex) {
						// Current URL doesn't appear in this splitted text, move forward
						newParagraph.Blocks.Add(new PdfFormattedTextBlock(subText, pdfFont) { TextColor = textColor, Action = new PdfUriAction() { URI = current.childOutput } });
						// Moves on to the next URL, or to null when the stack is empty.
						current = validURLs.Count > 0 ? validURLs.Pop() : null;
					} else {
						// Split text, the URL part comes first
						string is_URL = subText.Substring(0, current.userDataHandle - lastIndex);
						// The piece crosses the URL end. For example, with lastIndex 10, a piece
						// of length 6 and a URL end of 14, the first 4 characters are linked and
						// the last 2 are plain.
						string not_URL = subText.Substring(current.userDataHandle - lastIndex);
						newParagraph.Blocks.Add(new PdfFormattedTextBlock(is_URL, pdfFont) { TextColor = textColor, Action = new PdfUriAction() { URI = current.childOutput } });
						newParagraph.Blocks.Add(new PdfFormattedTextBlock(not_URL, pdfFont) { TextColor = textColor });
						current = validURLs.Count > 0 ? validURLs.Pop() : null;
					}
					// Advances across font ranges too, so offsets continue through the whole text.
					lastIndex += subText.Length;
				}
			}


			Width = Math.Min(DirectoryToken.DisposeOutline(text, fontRanges, pdfFonts[0]), maxWidth);

			pdfFormattedContent.Wrap(maxWidth);
			this.maxWidth = maxWidth;
			Height = pdfFormattedContent.Height + padding * 2;
		}

		public void CloseComponent(PdfPage page, double x, double y) {
			// The layout options shift the drawing position, and padding lowers the text inside
			// the Height box.
			page.Graphics.DrawFormattedContent(pdfFormattedContent, x + pdfStringLayoutOptions.X, pdfStringLayoutOptions.Y + y + padding, maxWidth, Height);
		}

		public new bool ExitGroup => InSpeechBubble;

		public new MemoryHelper ViewMenu(double remainingHeight) {
			// Asks AddDomain for the part that fits within the remaining height minus the padding;
			// null means nothing is returned and no new piece is made.
			PdfFormattedContent content = DirectoryToken.AddDomain(pdfFormattedContent, remainingHeight - padding * 2, Width);
			if (content == null) {
				return null;
			}
			// Height is read again after AddDomain, so it reflects pdfFormattedContent as it
			// stands after that call.
			Height = pdfFormattedContent.Height + padding * 2;

			// The private constructor skips layout: the new piece copies Width and the settings
			// and takes its height from the returned content.
			VectorResolver rt = new VectorResolver() {
				Width = Width,
				Height = content.Height + padding * 2,
				padding = padding,
				maxWidth = maxWidth,
				InSpeechBubble = InSpeechBubble,
				CanBeDisplayedAlone = CanBeDisplayedAlone,
				textColor = textColor,
				pdfFormattedContent = content,
				pdfStringLayoutOptions = pdfStringLayoutOptions
			};

			return rt;
		}

		/// <summary>
		/// Adds the supplied paragraph to pdfFormattedContent.
		/// </summary>
		void Init(Func<PdfFormattedParagraph> provider) {
			var newParagraph = provider();
			pdfFormattedContent.Paragraphs.Add(newParagraph);
		}
	}
}
