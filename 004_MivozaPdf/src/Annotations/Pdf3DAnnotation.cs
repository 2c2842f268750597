// Missing from the tree; written from its callers (PdfAnnotation.AddControl, PdfGoTo3DViewAction).
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// A 3D annotation loaded from a page; a go-to-3D-view action targets it.
	/// </summary>
	public class Pdf3DAnnotation : PdfAnnotation
	{
		internal Pdf3DAnnotation(PdfCosDictionary handler)
			: base(handler)
		{
			annotationType = PdfAnnotationType.ThreeD;
		}
	}
}
