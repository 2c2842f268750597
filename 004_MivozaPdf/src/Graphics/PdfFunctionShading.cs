// Function-based shading, ShadingType 1 (as loaded from a file). Missing from the tree; written
// from its callers.
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Colour given by a function of x and y.
	/// </summary>
	public class PdfFunctionShading : PdfShading
	{
		internal PdfFunctionShading(PdfCosDictionary shadingDictionary) : base(shadingDictionary)
		{
		}
	}
}
