/*
 * Models a stroke-colour operator with optional numeric components and an optional pattern name.
 * It writes whichever of these are present as operands, then lets the base class finish the entry.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetStrokeColorNOperator : PdfContentStreamOperator
	{
		private double[] fColorComponents;
		private PdfCosName fPatternID;

		public PdfSetStrokeColorNOperator() :
			base(PdfContentStreamOperatorType.SetStrokeColorN)
		{
		}

		public PdfSetStrokeColorNOperator(double[] colorComponents, PdfCosName patternID) :
			base(PdfContentStreamOperatorType.SetStrokeColorN)
		{
			// Both values are stored unchecked. The array is kept by reference.
			fColorComponents = colorComponents;
			fPatternID = patternID;
		}

		public double[] ColorComponents
		{
			get { return fColorComponents; }
			set { fColorComponents = value; }
		}

		public PdfCosName PatternID
		{
			get { return fPatternID; }
			set { fPatternID = value; }
		}

		internal override void FindAction(Stream stream)
		{
			// Components are written first, and a null array writes nothing for them, so a
			// pattern-only operator still emits its name.
			if (fColorComponents != null)
			{
				StreamSite.BatchBuildConnection(stream, fColorComponents);
			}

			if (fPatternID != null)
			{
				StreamSite.CheckActivator(stream, fPatternID.Value);

				// Separates the pattern name from the output of base.FindAction.
				stream.WriteByte((byte)' ');
			}

			base.FindAction(stream);
		}
	}
}
