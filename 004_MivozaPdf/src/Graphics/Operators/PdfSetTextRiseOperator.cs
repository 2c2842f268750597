/*
 * Stores a text rise value and writes it as one number ahead of the base operator output.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetTextRiseOperator : PdfContentStreamOperator
	{
		private double fRise;

		public PdfSetTextRiseOperator() :
			base(PdfContentStreamOperatorType.SetTextRise)
		{
		}

		public PdfSetTextRiseOperator(double textRise) :
			base(PdfContentStreamOperatorType.SetTextRise)
		{
			fRise = textRise;
		}

		/// <summary>
		/// Exposes the rise value. Any value is accepted without a check.
		/// </summary>
		public double TextRendering
		{
			get { return fRise; }
			set { fRise = value; }
		}

		internal override void FindAction(Stream stream)
		{
			// Wrapped in a one-element array for StreamSite.BatchBuildConnection.
			StreamSite.BatchBuildConnection(stream, new double[]{fRise});

			base.FindAction(stream);
		}
	}
}
