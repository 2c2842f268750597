/*
 * Stores a gray fill level and writes it as one number ahead of the base operator output.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetGrayFillOperator : PdfContentStreamOperator
	{
		private double fGray;

		public PdfSetGrayFillOperator() :
			base(PdfContentStreamOperatorType.SetGrayFill)
		{
		}

		public PdfSetGrayFillOperator(double g) :
			base(PdfContentStreamOperatorType.SetGrayFill)
		{
			// Goes through the G setter, so constructor arguments are clamped too.
			G = g;
		}

		public double G
		{
			get { return fGray; }
			set
			{
				// Clamps to the range 0 to 1: 1.4 is stored as 1 and -0.2 as 0.
				if (value < 0)
				{
					fGray = 0;
				}
				else if (value > 1)
				{
					fGray = 1;
				}
				else
				{
					fGray = value;
				}
			}
		}

		internal override void FindAction(Stream stream)
		{
			StreamSite.BatchBuildConnection(stream, new double[]{fGray});

			base.FindAction(stream);
		}
	}
}
