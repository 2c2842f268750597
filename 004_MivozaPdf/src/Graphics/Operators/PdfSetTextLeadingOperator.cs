/*
 * Stores a text leading value and writes it as a single number before the base operator output.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetTextLeadingOperator : PdfContentStreamOperator
	{
		private double fTextLeading;

		public PdfSetTextLeadingOperator() :
			base(PdfContentStreamOperatorType.SetTextLeading)
		{
		}

		public PdfSetTextLeadingOperator(double textLeading) :
			base(PdfContentStreamOperatorType.SetTextLeading)
		{
			fTextLeading = textLeading;
		}

		public double TextLeading
		{
			get { return fTextLeading; }
			// Any value is accepted, including negatives and zero.
			set { fTextLeading = value; }
		}

		internal override void FindAction(Stream stream)
		{
			StreamSite.BatchBuildConnection(stream, new double[]{fTextLeading});

			base.FindAction(stream);
		}
	}
}
