/*
 * Holds the colour components of a stroke-colour operator and passes them to
 * StreamSite.BatchBuildConnection before the base operator output.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetStrokeColorOperator : PdfContentStreamOperator
	{
		private double[] fValues;

		public PdfSetStrokeColorOperator() :
			base(PdfContentStreamOperatorType.SetStrokeColor)
		{
		}

		public PdfSetStrokeColorOperator(double[] colorComponents) :
			base(PdfContentStreamOperatorType.SetStrokeColor)
		{
			fValues = colorComponents;
		}

		public double[] ColorComponents
		{
			get { return fValues; }
			set
			{
				// Only the property rejects null. The constructors store their argument by
				// reference without a check.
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
