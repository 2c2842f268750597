/*
 * Stores a horizontal scaling value and writes it as one number ahead of the base operator output.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetTextHorizontalScalingOperator : PdfContentStreamOperator
	{
		private double fHorizontalScaling;

		public PdfSetTextHorizontalScalingOperator() :
			base(PdfContentStreamOperatorType.SetTextHorizontalScaling)
		{
		}

		public PdfSetTextHorizontalScalingOperator(double horizontalScaling) :
			base(PdfContentStreamOperatorType.SetTextHorizontalScaling)
		{
			// Stored without a range check. The parameterless constructor leaves 0, which is
			// written as 0.
			fHorizontalScaling = horizontalScaling;
		}

		public double HorizontalScaling
		{
			get { return fHorizontalScaling; }
			set { fHorizontalScaling = value; }
		}

		internal override void FindAction(Stream stream)
		{
			// Wrapped in a one-element array for StreamSite.BatchBuildConnection.
			StreamSite.BatchBuildConnection(stream, new double[]{fHorizontalScaling});

			base.FindAction(stream);
		}
	}
}
