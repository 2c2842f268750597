/*
 * Stores a gray stroke level and writes it as one number ahead of the base operator output.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetGrayStrokeOperator : PdfContentStreamOperator
	{
		private double fGray;

		public PdfSetGrayStrokeOperator() :
			base(PdfContentStreamOperatorType.SetGrayStroke)
		{
		}

		public PdfSetGrayStrokeOperator(double g) :
			base(PdfContentStreamOperatorType.SetGrayStroke)
		{
			// Uses the G setter, so the constructor value is clamped like any later assignment.
			G = g;
		}

		public double G
		{
			get { return fGray; }
			set
			{
				// Clamps to the range 0 to 1: 2 is stored as 1 and -0.5 as 0.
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
