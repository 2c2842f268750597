// The encoding of a font with a /ToUnicode map: codes of one or two bytes and the text the map gives
// them, over the font's single-byte encoding when it has one. Missing from the tree; written from its
// callers (RegistryDictionary).
using System.Collections.Generic;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NetStandard
{
	internal class DriveDesigner : PdfEncoding
	{
		private ActivityFactory baseEncoding;
		private Dictionary<int, string> map = new Dictionary<int, string>();
		private HashSet<int> oneByteCodes = new HashSet<int>();
		private HashSet<int> twoByteCodes = new HashSet<int>();

		internal DriveDesigner(ActivityFactory baseEncoding)
		{
			this.baseEncoding = baseEncoding;
		}

		internal override void ShowReference(int code, string text)
		{
			this.map[code] = text;
		}

		/// <summary>
		/// The map's text for the code, else the base encoding's character, else null.
		/// </summary>
		internal override char[] SplitPackage(int code)
		{
			string text;
			if (this.map.TryGetValue(code, out text))
				return text.ToCharArray();
			if (this.baseEncoding != null && code >= 0 && code < 256)
				return this.baseEncoding.SplitPackage(code);
			return null;
		}

		/// <summary>
		/// Records the byte length (1 or 2) of a code the map gives.
		/// </summary>
		internal void BatchBuildTemplate(int code, int length)
		{
			if (length == 1)
				this.oneByteCodes.Add(code);
			else if (length == 2)
				this.twoByteCodes.Add(code);
		}

		/// <summary>
		/// True when the map holds the one-byte code.
		/// </summary>
		internal bool BatchBuildEmulator(byte code)
		{
			return this.oneByteCodes.Contains(code);
		}

		/// <summary>
		/// True when the map holds the two-byte code.
		/// </summary>
		internal bool ShowBitmap(int code)
		{
			return this.twoByteCodes.Contains(code);
		}
	}
}
