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
		/// The glyph name of a Unicode character (the shortest of the list's names for it); null
		/// when the character has none.
		/// </summary>
		internal static string LookupGlyphName(char character)
		{
			if (names == null)
			{
				Dictionary<char, string> result = new Dictionary<char, string>();
				foreach (var item in handler)
					if (!result.ContainsKey(item.Value) || item.Key.Length < result[item.Value].Length)
						result[item.Value] = item.Key;
				names = result;
			}
			string name;
			return names.TryGetValue(character, out name) ? name : null;
		}

		private static Dictionary<char, string> names;

		/// <summary>
		/// The list itself: glyph name to Unicode character.
		/// </summary>
		internal static Dictionary<string, char> CheckActivator
		{
			get { return handler; }
		}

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
