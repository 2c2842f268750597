/*
 * Holds an integer text-rendering mode and writes it as a single integer operand before the base
 * output.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetTextRenderingOperator : PdfContentStreamOperator
	{
		private int fTextRendering;

		public PdfSetTextRenderingOperator() :
			base(PdfContentStreamOperatorType.SetTextRendering)
		{
		}

		public PdfSetTextRenderingOperator(int textRendering) :
			base(PdfContentStreamOperatorType.SetTextRendering)
		{
			// Stored as given; only the property setter limits the range.
			fTextRendering = textRendering;
		}

		public int TextRendering
		{
			get { return fTextRendering; }
			set
			{
				// Clamps to the range 0 to 7: 9 becomes 7 and -1 becomes 0.
				if (value < 0)
				{
					fTextRendering = 0;
				}
				else if (value > 7)
				{
					fTextRendering = 7;
				}
				else
				{
					fTextRendering = value;
				}
			}
		}

		internal override void FindAction(Stream stream)
		{
			// Goes through StreamSite.SearchBuilder with a long array, not the double-array path.
			StreamSite.SearchBuilder(stream, new long[]{fTextRendering});

			base.FindAction(stream);
		}
	}
}
