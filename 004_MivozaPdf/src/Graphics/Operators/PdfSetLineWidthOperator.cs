/*
 * Stores a line width and writes it as a single number before the base operator output.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetLineWidthOperator : PdfContentStreamOperator
	{
		private double fLineWidth;

		public PdfSetLineWidthOperator() :
			base(PdfContentStreamOperatorType.SetLineWidth)
		{
		}

		public PdfSetLineWidthOperator(double w) :
			base(PdfContentStreamOperatorType.SetLineWidth)
		{
			fLineWidth = w;
		}

		public double W
		{
			get { return fLineWidth; }
			// No clamping is applied: zero or negative widths are stored and written as given.
			set { fLineWidth = value; }
		}

		internal override void FindAction(Stream stream)
		{
			StreamSite.BatchBuildConnection(stream, new double[]{fLineWidth});

			base.FindAction(stream);
		}
	}
}
