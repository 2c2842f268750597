/*
 * Holds a PdfLineCap value for the line-cap operator and emits it as an integer operand before the
 * base output.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetLineCapOperator : PdfContentStreamOperator
	{
		private PdfLineCap fLineCap;

		public PdfSetLineCapOperator() :
			base(PdfContentStreamOperatorType.SetLineCap)
		{
		}

		public PdfSetLineCapOperator(PdfLineCap lineCap) :
			base(PdfContentStreamOperatorType.SetLineCap)
		{
			fLineCap = lineCap;
		}

		public PdfLineCap LineCap
		{
			get { return fLineCap; }
			set { fLineCap = value; }
		}

		internal override void FindAction(Stream stream)
		{
			// The enum is cast to int and placed in the long array that StreamSite.SearchBuilder
			// takes. No range check is made.
			StreamSite.SearchBuilder(stream, new long[]{(int)fLineCap});

			base.FindAction(stream);
		}
	}
}
