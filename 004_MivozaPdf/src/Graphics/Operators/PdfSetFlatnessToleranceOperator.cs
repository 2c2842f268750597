/*
 * Holds one flatness value for the flatness-tolerance operator and emits it as a one-element array
 * before the base output.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetFlatnessToleranceOperator : PdfContentStreamOperator
	{
		private double fFlatness;

		public PdfSetFlatnessToleranceOperator() :
			base(PdfContentStreamOperatorType.SetFlatnessTolerance)
		{
		}

		public PdfSetFlatnessToleranceOperator(double i) :
			base(PdfContentStreamOperatorType.SetFlatnessTolerance)
		{
			// Stored as given, without the clamping the property applies.
			fFlatness = i;
		}

		public double I
		{
			get { return fFlatness; }
			set
			{
				// Clamps to the range 0 to 100: 150 becomes 100 and -2 becomes 0.
				if (value < 0)
				{
					fFlatness = 0;
				}
				else if (value > 100)
				{
					fFlatness = 100;
				}
				else
				{
					fFlatness = value;
				}
			}
		}

		internal override void FindAction(Stream stream)
		{
			StreamSite.BatchBuildConnection(stream, new double[]{fFlatness});

			base.FindAction(stream);
		}
	}
}
