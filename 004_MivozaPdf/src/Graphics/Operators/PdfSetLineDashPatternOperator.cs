/*
 * Carries a dash array and a phase, and writes them as a bracketed array followed by the phase and
 * the base output.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetLineDashPatternOperator : PdfContentStreamOperator
	{
		private double[] fDashArray;
		private double fDashPhase;

		public PdfSetLineDashPatternOperator() :
			base(PdfContentStreamOperatorType.SetLineDashPattern)
		{
		}

		public PdfSetLineDashPatternOperator(double[] dashArray, double dashPhase) :
			base(PdfContentStreamOperatorType.SetLineDashPattern)
		{
			// Both values are stored unchecked, and the array is kept by reference.
			fDashArray = dashArray;
			fDashPhase = dashPhase;
		}

		public double[] DashArray
		{
			get { return fDashArray; }
			set { fDashArray = value; }
		}

		public double DashPhase
		{
			get { return fDashPhase; }
			set { fDashPhase = value; }
		}

		internal override void FindAction(Stream stream)
		{
			stream.WriteByte((byte)'[');
			// A null array still yields an empty pair of brackets, so the operand layout stays the
			// same.
			if (fDashArray != null)
			{
				StreamSite.BatchBuildConnection(stream, fDashArray);
			}
			stream.WriteByte((byte)']');

			// Separates the closing bracket from the phase number.
			stream.WriteByte((byte)' ');

			// The phase is always written, including the default of 0.
			StreamSite.BatchBuildConnection(stream, new double[]{fDashPhase});

			base.FindAction(stream);
		}
	}
}
