// PDFDocEncoding as a single-byte table (PDF 1.7, Annex D): Latin-1 but for the codes 0x18-0x1F and
// 0x80-0xA0. Missing from the tree; written from its callers.
namespace Mivoza.Pdf.NetStandard
{
	internal class LineToken : ActivityFactory
	{
		private static LineToken saveStore;

		internal LineToken()
		{
			char[] chars = new char[256];
			for (int code = 0; code < 256; code++)
			{
				chars[code] = (char)code;
				lastName[code] = (byte)code;
			}
			"\u02D8\u02C7\u02C6\u02D9\u02DD\u02DB\u02DA\u02DC".CopyTo(0, chars, 0x18, 8);
			"\u2022\u2020\u2021\u2026\u2014\u2013\u0192\u2044\u2039\u203A\u2212\u2030\u201E\u201C\u201D\u2018\u2019\u201A\u2122\uFB01\uFB02\u0141\u0152\u0160\u0178\u017D\u0131\u0142\u0153\u0161\u017E".CopyTo(0, chars, 0x80, 31);
			chars[0xA0] = '\u20AC';
			uri = new string(chars);
		}

		/// <summary>
		/// The shared instance.
		/// </summary>
		internal static LineToken SaveStore
		{
			get
			{
				if (saveStore == null)
					saveStore = new LineToken();
				return saveStore;
			}
		}
	}
}
