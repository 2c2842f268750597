/*
 * Font metrics with sparse widths: a dictionary keyed by code, plus a fallback width for codes
 * missing from it. All constructor arguments pass unchanged to PdfFontMetrics.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
	internal class ToolboxQueue : PdfFontMetrics
	{
		private Dictionary<int, double> glyphWidths;
		private double defaultWidth;
		internal ToolboxQueue(string currentAddress, double nextLine, double userDataSet, double messageHeader, double valuesInstance, double syncObjectToken, double activeLock, double filterEnabled, double wrapperAvailable, double lineLength, double[] parentManager) : base(currentAddress, nextLine, userDataSet, messageHeader, valuesInstance, syncObjectToken, activeLock, filterEnabled, wrapperAvailable, lineLength, parentManager)
		{
			this.glyphWidths = new Dictionary<int, double>();
		}
		/// <summary>
		/// Setting this swaps the whole width map. It must not be null, because each lookup calls
		/// TryGetValue on it.
		/// </summary>
		internal Dictionary<int, double> ReplaceConfig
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
		internal double IncreaseFile
		{
			get
			{
				return this.defaultWidth;
			}
			set
			{
				this.defaultWidth = value;
			}
		}
		/// <summary>
		/// Codes not in the map get the default width, which is 0 until set. The double is
		/// truncated toward zero, so 612.7 returns 612.
		/// </summary>
		internal override int ExtractPciture(int code)
		{
			double result = 0.0;
			if (!this.glyphWidths.TryGetValue(code, out result))
			{
				result = this.defaultWidth;
			}
			return (int)result;
		}
	}
}
