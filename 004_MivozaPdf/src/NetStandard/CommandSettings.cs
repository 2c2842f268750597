using System.Collections.Generic;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Represents the OTF parser parameters.
    /// </summary>
    internal class CommandSettings
    {

        public CommandSettings()
        {
        }

        /// <summary>
        /// Get or set use font embedded bitmaps.
        /// </summary>
        public bool BatchBuildConnection { get; set; }

        /// <summary>
        /// Get or set use kerning if present.
        /// </summary>
        public bool SearchBuilder { get; set; }

        /// <summary>
        /// Get or set use OTF layout (Alternate substitution, single substitution and ligature substitution).
        /// </summary>
        public bool SplitMenu { get; set; }

        /// <summary>
        /// Lists the optional OTF tables these settings need loaded; the set prevents repeated tags
        /// and an empty array means no extra tables.
        /// </summary>
        internal OtfTableTag[] RemoveIcon()
        {
            var tags = new HashSet<OtfTableTag>();
            // Embedded bitmaps need the color, palette, bitmap and SVG tables together.
            if (this.BatchBuildConnection)
            {
                // add color and bitmap tables
                tags.Add(OtfTableTag.Cpal);
                tags.Add(OtfTableTag.Colr);
                tags.Add(OtfTableTag.Cblc);
                tags.Add(OtfTableTag.Cbdt);
                tags.Add(OtfTableTag.Svg);
            }

            if (this.SearchBuilder)
            {
                // add kerning
                tags.Add(OtfTableTag.Kern);
            }

            if (this.SplitMenu)
            {
                tags.Add(OtfTableTag.Gsub);
            }
            var result = new OtfTableTag[tags.Count];
            tags.CopyTo(result, 0);
            return result;
        }
    }
}
