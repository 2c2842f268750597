using System.Collections.Generic;
using System.ComponentModel;
namespace Mivoza.Pdf.Core.Encodings
{
    /// <summary>
    /// Represents the Adobe Glyph List that is a list of recommended names for glyphs in Type 1 fonts.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class PdfAdobeGlyphList
    {
		/// <summary>
		/// Keys compare case-sensitively; presizing to 5000 avoids rehashing while entries are
		/// added.
		/// </summary>
		private static Dictionary<string, char> handler = new Dictionary<string, char>(5000);

		/// <summary>
		/// The Unicode code of a glyph name; 0 when the name is not in the list.
		/// </summary>
		internal static int LookupGlyphCode(string name)
		{
			char value;
			return name != null && handler.TryGetValue(name, out value) ? value : 0;
		}
    }
}
