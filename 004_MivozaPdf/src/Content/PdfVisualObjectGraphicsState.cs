// Graphics state of an extracted visual object; missing from the tree, written from its callers
// (the visual object parser ActionHelper sets it on each object it extracts).
namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// The part of the graphics state in force when a visual object was painted.
	/// </summary>
	public class PdfVisualObjectGraphicsState
	{
		/// <summary>
		/// Gets the clipping path, or null when there is none.
		/// </summary>
		public PdfPathVisualObject ClippingPath { get; internal set; }

		/// <summary>
		/// Gets the alpha of fill operations.
		/// </summary>
		public double FillAlpha { get; internal set; }

		/// <summary>
		/// Gets the alpha of stroke operations.
		/// </summary>
		public double StrokeAlpha { get; internal set; }

		/// <summary>
		/// The blend mode name.
		/// </summary>
		internal string OpenPane { get; set; }

		/// <summary>
		/// The text the graphics state carried along (PdfGraphicsState.RebuildMethod).
		/// </summary>
		internal string SearchBuilder { get; set; }
	}
}
