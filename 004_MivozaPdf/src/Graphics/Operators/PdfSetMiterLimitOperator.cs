/*
 * Stores a miter limit and writes it as a single number ahead of the base operator output.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetMiterLimitOperator : PdfContentStreamOperator
	{
		private double fMiterLimit;

		public PdfSetMiterLimitOperator() :
			base(PdfContentStreamOperatorType.SetMiterLimit)
		{
		}

		public PdfSetMiterLimitOperator(double m) :
			base(PdfContentStreamOperatorType.SetMiterLimit)
		{
			fMiterLimit = m;
		}

		public double M
		{
			get { return fMiterLimit; }
			// Any value, including zero or negative, is stored and written without checks.
			set { fMiterLimit = value; }
		}

		internal override void FindAction(Stream stream)
		{
			StreamSite.BatchBuildConnection(stream, new double[]{fMiterLimit});

			base.FindAction(stream);
		}
	}
}
