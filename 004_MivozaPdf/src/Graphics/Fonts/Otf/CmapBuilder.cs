// Builds the CIDToGIDMap of a font from its glyph-to-character map. Missing from the tree; written
// from its caller (OtfFont.GeneratePDFCIDToGIDMap). The library's codes are glyph IDs, so each CID
// maps to the glyph of the same number.
using System.Collections.Generic;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    internal class CmapBuilder
    {
        OtfFont font;
        Dictionary<int, char> characterToCodeMap;

        internal CmapBuilder(OtfFont font, Dictionary<int, char> characterToCodeMap)
        {
            this.font = font;
            this.characterToCodeMap = characterToCodeMap;
        }

        /// <summary>
        /// True when the next map is built from scratch; cleared once a map has been built.
        /// </summary>
        internal bool AutoResetGenPass { get; set; }

        /// <summary>
        /// The code-to-glyph data of the last map: pairs of 2-byte code and 2-byte glyph ID.
        /// </summary>
        internal PdfBlockStream CodeToGIDMap { get; private set; }

        /// <summary>
        /// Returns the CIDToGIDMap stream: one 2-byte big-endian glyph ID per CID, from 0 up to the
        /// highest glyph in the map; CIDs with no glyph map to 0.
        /// </summary>
        internal PdfBlockStream CreateMap()
        {
            int max = 0;
            foreach (int glyph in characterToCodeMap.Keys)
                max = System.Math.Max(max, glyph);
            byte[] map = new byte[(max + 1) * 2];
            if (AutoResetGenPass || CodeToGIDMap == null)
                CodeToGIDMap = new PdfBlockStream();
            foreach (int glyph in characterToCodeMap.Keys)
            {
                if (glyph < 0)
                    continue;
                map[glyph * 2] = (byte)(glyph >> 8);
                map[glyph * 2 + 1] = (byte)glyph;
                byte[] pair = { (byte)(glyph >> 8), (byte)glyph, (byte)(glyph >> 8), (byte)glyph };
                CodeToGIDMap.Write(pair, 0, pair.Length);
            }
            AutoResetGenPass = false;
            PdfBlockStream stream = new PdfBlockStream();
            stream.Write(map, 0, map.Length);
            return stream;
        }
    }
}
