/*
 * Stores six text-matrix values and writes them in the order M11, M12, M21, M22, DX, DY ahead of
 * the base output.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetTextMatrixOperator : PdfContentStreamOperator
	{
		/// <summary>
		/// The parameterless constructor leaves all six at 0, so such an instance writes six zeros,
		/// not an identity matrix.
		/// </summary>
		private double fM11;
		private double fM12;
		private double fM21;
		private double fM22;
		private double fDX;
		private double fDY;

		public PdfSetTextMatrixOperator() :
			base(PdfContentStreamOperatorType.SetTextMatrix)
		{
		}

		public PdfSetTextMatrixOperator(double m11, double m12, double m21, double m22, double dx, double dy) :
			base(PdfContentStreamOperatorType.SetTextMatrix)
		{
			fM11 = m11;
			fM12 = m12;
			fM21 = m21;
			fM22 = m22;
			fDX = dx;
			fDY = dy;
		}

		public double M11
		{
			get { return fM11; }
			set { fM11 = value; }
		}

		public double M12
		{
			get { return fM12; }
			set { fM12 = value; }
		}

		public double M21
		{
			get { return fM21; }
			set { fM21 = value; }
		}

		public double M22
		{
			get { return fM22; }
			set { fM22 = value; }
		}

		public double DX
		{
			get { return fDX; }
			set { fDX = value; }
		}

		public double DY
		{
			get { return fDY; }
			set { fDY = value; }
		}

		internal override void FindAction(Stream stream)
		{
			// The order is fixed here: a matrix (2, 0, 0, 2, 10, 20) is passed as [2, 0, 0, 2, 10,
			// 20]. Reordering the array would swap operands.
			StreamSite.BatchBuildConnection(stream, new double[]{fM11, fM12, fM21, fM22, fDX, fDY});

			base.FindAction(stream);
		}
	}
}
