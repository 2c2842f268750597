/*
 * Represents an annotation's appearance as a form XObject, created either empty at a given size or
 * around a stream read from a document. The annotation's Rotation setter drives ListProcess, which
 * writes a /Matrix that turns the content to the requested angle within its bounding box.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Defines annotation appearance.
	/// </summary>
    public class PdfAnnotationAppearance : PdfFormXObject
    {
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the Mivoza.Pdf.Annotations.PdfAnnotationAppearance class.
		/// </summary>
		/// <param name="width">The appearance width.</param>
		/// <param name="height">The appearance height.</param>
		public PdfAnnotationAppearance(double width, double height)
			: base(width, height)
		{
        }

        internal PdfAnnotationAppearance(PdfCosStream handler)
            : base(handler)
        {
        }

		#endregion

		#region Internal properties

		/// <summary>
		/// The getter always returns 0 and never reads /Matrix back; only the setter has an effect.
		/// The setter requires /BBox to be an array.
		/// </summary>
		internal virtual int ListProcess
		{
			get
			{
				return 0;
			}
			set
			{
				PdfCosArray boundingBoxArray = ContentStreamContainer[PdfNames.BBox] as PdfCosArray;
				double[] boundingBox = boundingBoxArray.ExtractXmlFile();

				double[] matrix = null;
				// Each case maps the bounding box back to the origin. For example, BBox [10 20 110
				// 70] gives [1 0 0 1 -10 -20] at 0 and [0 1 -1 0 70 -10] at 90.
				switch (value)
				{
					case 0:
						matrix = new double[] { 1.0, 0, 0, 1.0, (0 - boundingBox[0]), (0 - boundingBox[1]) };
						break;
					case 90:
					case -270:
						matrix = new double[] { 0, 1.0, -1.0, 0, boundingBox[3], 0 - boundingBox[0] };
						break;
					case 180:
					case -180:
						matrix = new double[] { -1.0, 0, 0, -1.0, boundingBox[2], boundingBox[3] };
						break;
					case 270:
					case -90:
						matrix = new double[] { 0, -1.0, 1.0, 0, (0 - boundingBox[1]), boundingBox[2] };
						break;
				}

				ContentStreamContainer[PdfNames.Matrix] = new PdfCosArray(matrix);
			}
		}

		#endregion
	}
}
