/*
 * Holds red, green and blue fill components, each clamped to the range 0 to 1, and writes them as
 * three numbers in that order before the base output.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetRgbFillOperator : PdfContentStreamOperator
	{
		private double fRed;
		private double fGreen;
		private double fBlue;

		public PdfSetRgbFillOperator() :
			base(PdfContentStreamOperatorType.SetRgbFill)
		{
		}

		public PdfSetRgbFillOperator(double r, double g, double b) :
			base(PdfContentStreamOperatorType.SetRgbFill)
		{
			// Assigning through the properties clamps constructor arguments too. The parameterless
			// constructor leaves all three at 0.
			R = r;
			G = g;
			B = b;
		}

		public double R
		{
			get { return fRed; }
			set
			{
				// Each channel setter uses the same clamp: (1.5, 0.5, -1) is stored as (1, 0.5,
				// 0).
				if (value < 0)
				{
					fRed = 0;
				}
				else if (value > 1)
				{
					fRed = 1;
				}
				else
				{
					fRed = value;
				}
			}
		}

		public double G
		{
			get { return fGreen; }
			set
			{
				if (value < 0)
				{
					fGreen = 0;
				}
				else if (value > 1)
				{
					fGreen = 1;
				}
				else
				{
					fGreen = value;
				}
			}
		}

		public double B
		{
			get { return fBlue; }
			set
			{
				if (value < 0)
				{
					fBlue = 0;
				}
				else if (value > 1)
				{
					fBlue = 1;
				}
				else
				{
					fBlue = value;
				}
			}
		}

		internal override void FindAction(Stream stream)
		{
			// The order R, G, B determines the order of the written operands.
			StreamSite.BatchBuildConnection(stream, new double[]{fRed, fGreen, fBlue});

			base.FindAction(stream);
		}
	}
}
