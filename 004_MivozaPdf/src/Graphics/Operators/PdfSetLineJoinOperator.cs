/*
 * Holds a PdfLineJoin value for the line-join operator and emits it as an integer operand ahead of
 * the base output.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetLineJoinOperator : PdfContentStreamOperator
	{
		private PdfLineJoin fLineJoin;

		public PdfSetLineJoinOperator() :
			base(PdfContentStreamOperatorType.SetLineJoin)
		{
		}

		public PdfSetLineJoinOperator(PdfLineJoin lineJoin) :
			base(PdfContentStreamOperatorType.SetLineJoin)
		{
			fLineJoin = lineJoin;
		}

		public PdfLineJoin LineJoin
		{
			get { return fLineJoin; }
			set { fLineJoin = value; }
		}

		internal override void FindAction(Stream stream)
		{
			// The enum is cast to int and placed in the long array taken by
			// StreamSite.SearchBuilder. The value is not range-checked.
			StreamSite.SearchBuilder(stream, new long[]{(int)fLineJoin});

			base.FindAction(stream);
		}
	}
}
