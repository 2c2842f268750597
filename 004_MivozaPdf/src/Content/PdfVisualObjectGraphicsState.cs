// The graphics state a visual object was drawn with (clip, opacities, blend mode). Missing from the
// tree; written from its callers (PdfVisualObject.GraphicsState, set by MenuScope while it parses).
namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Graphics state of a visual object at the time it was painted.
    /// </summary>
    public class PdfVisualObjectGraphicsState
    {
        /// <summary>
        /// Gets the clipping path in force when the object was painted, or null.
        /// </summary>
        public PdfPathVisualObject ClippingPath { get; internal set; }

        /// <summary>
        /// Gets the fill opacity (0..1).
        /// </summary>
        public double FillAlpha { get; internal set; }

        /// <summary>
        /// Gets the stroke opacity (0..1).
        /// </summary>
        public double StrokeAlpha { get; internal set; }

        /// <summary>
        /// The graphics state's blend mode value as ActionHelper reads it (BatchBuildSolution).
        /// </summary>
        internal string OpenPane { get; set; }

        /// <summary>
        /// Name of the blend mode in force (as in the /BM entry), or null.
        /// </summary>
        internal string SearchBuilder { get; set; }
    }
}
