using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;
using merged;

namespace RocketChatToPDF.Utils {
	static class CustomUtils {
		// Compute next positions of each scale
		public static IEnumerable<double> Reduce(double left, params double[] scales) {
			double sum = scales.Sum();
			// The items are centred in left. Example: left 100 with scales 20 and 30 yields 25,
			// then 45. With no scales it yields left / 2.
			double remainToFill = left - sum, b = remainToFill / 2;
			yield return b;
			for (int i = 0; i < scales.Length - 1; ++i) {
				yield return b += scales[i];
			}
		}

		// Get height of a font
		public static double GetFontHeight(this PdfFont[] pdfFonts, double fontSize) {
			PdfFontMetrics metrics = pdfFonts[0].Metrics;
			// Example: ascent 800, descent -200 and size 10 give 8. Only the first font is used.
			return fontSize / (metrics.Ascent - metrics.Descent) * metrics.Ascent; // The full height of letters, ascents are all positive
		}

		// Get total size of this content
		public static PdfSize GetSize(this List<MemoryHelper> content) {
			// Items are stacked, so heights add while width is the widest. An empty list gives 0
			// by 0.
			double width = 0, height = 0;
			content.ForEach(e => {
				width = Math.Max(e.Width, width);
				height += e.Height;
			});
			return new PdfSize(width, height);
		}
	}
}
