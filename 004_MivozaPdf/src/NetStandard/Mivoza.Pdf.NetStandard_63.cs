/*
 * Font metrics with dense widths: an int array indexed directly by code, with 256 slots by
 * default, all zero until filled.
 */
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
	internal class FileContext : PdfFontMetrics
	{
		private int[] glyphWidths;
		internal FileContext(string currentAddress, double nextLine, double userDataSet, double messageHeader, double valuesInstance, double syncObjectToken, double activeLock, double filterEnabled, double wrapperAvailable, double lineLength, double[] parentManager) : base(currentAddress, nextLine, userDataSet, messageHeader, valuesInstance, syncObjectToken, activeLock, filterEnabled, wrapperAvailable, lineLength, parentManager)
		{
			this.glyphWidths = new int[256];
		}
		/// <summary>
		/// A replacement array may have any length, because lookups check bounds against whichever
		/// array is current.
		/// </summary>
		internal int[] ReplaceConfig
		{
			get
			{
				return this.glyphWidths;
			}
			set
			{
				this.glyphWidths = value;
			}
		}
		/// <summary>
		/// Negative codes and codes past the end of the array return 0 instead of throwing. For
		/// example, code 300 on the default 256-slot array gives 0.
		/// </summary>
		internal override int ExtractPciture(int code)
		{
			int result = 0;
			if (code >= 0)
			{
				if (code < this.glyphWidths.Length)
				{
					result = this.glyphWidths[code];
				}
			}
			return result;
		}
	}
}
