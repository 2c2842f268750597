/*
 * Models a fill-colour operator with optional numeric components and an optional pattern name. It
 * writes whichever of these are present as operands, then lets the base class finish the entry.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetFillColorNOperator : PdfContentStreamOperator
	{
		/// <summary>
		/// Kept by reference and not copied, so later changes to the caller's array show up in the
		/// output.
		/// </summary>
		private double[] fColorComponents;
		private PdfCosName fPatternID;

		public PdfSetFillColorNOperator() :
			base(PdfContentStreamOperatorType.SetFillColorN)
		{
		}

		public PdfSetFillColorNOperator(double[] colorComponents, PdfCosName patternID) :
			base(PdfContentStreamOperatorType.SetFillColorN)
		{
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
			// Components come first. A null array writes nothing here, so an operator holding only
			// a pattern name still writes that name.
			if (fColorComponents != null)
			{
				StreamSite.BatchBuildConnection(stream, fColorComponents);
			}

			if (fPatternID != null)
			{
				StreamSite.CheckActivator(stream, fPatternID.Value);

				// Separates the pattern name from what base.FindAction writes next.
				stream.WriteByte((byte)' ');
			}

			base.FindAction(stream);
		}
	}
}
