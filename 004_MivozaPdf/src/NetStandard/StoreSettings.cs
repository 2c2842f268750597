// The default single-byte encoding (WinAnsiEncoding): every code 0-255 maps to one character.
// Missing from the tree; written from its callers, on the table-driven ActivityFactory.
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
	internal class StoreSettings : ActivityFactory
	{
		private static StoreSettings saveStore;

		// WinAnsiEncoding codes 128-159; the unused codes keep their own value.
		private const string Codes128To159 =
			"\u20AC\u0081\u201A\u0192\u201E\u2026\u2020\u2021\u02C6\u2030\u0160\u2039\u0152\u008D\u017D\u008F" +
			"\u0090\u2018\u2019\u201C\u201D\u2022\u2013\u2014\u02DC\u2122\u0161\u203A\u0153\u009D\u017E\u0178";

		internal StoreSettings()
		{
			StringBuilder table = new StringBuilder(256);
			for (int code = 0; code < 256; code++)
			{
				table.Append(code >= 128 && code < 160 ? Codes128To159[code - 128] : (char)code);
				lastName[code] = (byte)code;
			}
			uri = table.ToString();
		}

		/// <summary>
		/// The shared instance.
		/// </summary>
		internal static StoreSettings SaveStore
		{
			get
			{
				if (saveStore == null)
					saveStore = new StoreSettings();
				return saveStore;
			}
		}
	}
}
