/*
 * Holds the colour components of a fill-colour operator and passes them to
 * StreamSite.BatchBuildConnection ahead of the base operator output.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetFillColorOperator : PdfContentStreamOperator
	{
		private double[] fValues;

		public PdfSetFillColorOperator() :
			base(PdfContentStreamOperatorType.SetFillColor)
		{
		}

		public PdfSetFillColorOperator(double[] colorComponents) :
			base(PdfContentStreamOperatorType.SetFillColor)
		{
			fValues = colorComponents;
		}

		public double[] ColorComponents
		{
			get { return fValues; }
			set
			{
				// Only this setter rejects null. The constructors store whatever array they
				// receive, by reference.
				if (value == null)
				{
					throw new ArgumentNullException("ColorComponents");
				}
				fValues = value;
			}
		}

		internal override void FindAction(Stream stream)
		{
			StreamSite.BatchBuildConnection(stream, fValues);

			base.FindAction(stream);
		}
	}
}
