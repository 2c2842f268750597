namespace Mivoza.Pdf.Annotations
{
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;

	/// <summary>
	/// Represents PDF Polygon Annotation.
	/// </summary>
	public class PdfPolygonAnnotation : PdfPolylineAnnotation
	{
		/// <summary>
		/// Initializes new instance of the PdfPolygonAnnotation class.
		/// </summary>
		public PdfPolygonAnnotation()
		{
			// Sets the subtype after the base constructor, so Polygon is the value that remains.
			NavigateConfig[PdfNames.Subtype] = PdfNames.Polygon;
			NavigateConfig[PdfNames.Rect] = new PdfCosArray(0, 0, 1, 1);
			// New polygons default to a red border colour, and the appearance is built right away
			// so the annotation has something to draw.
			NavigateConfig[PdfNames.C] = new PdfCosArray(1, 0, 0);
			annotationType = PdfAnnotationType.Polygon;
			ConnectDevice();
		}

		internal PdfPolygonAnnotation(PdfCosDictionary handler) : base(handler) 
		{ 
			annotationType = PdfAnnotationType.Polygon;
		}
	}
}
