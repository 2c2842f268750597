// A two-byte encoding built from code/text pairs (a CMap read from a stream); missing from the
// tree, written from its callers and subclasses.
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NetStandard
{
	internal class DriveHelper : PdfEncoding
	{
		private Dictionary<int, string> codeToText = new Dictionary<int, string>();
		private Dictionary<char, int> characterToCode = new Dictionary<char, int>();

		internal DriveHelper()
		{
		}

		internal override void ShowReference(int code, string text)
		{
			codeToText[code] = text;
			if (text.Length == 1 && !characterToCode.ContainsKey(text[0]))
				characterToCode[text[0]] = code;
		}

		internal override int SelectReference(char character)
		{
			int code;
			return characterToCode.TryGetValue(character, out code) ? code : -1;
		}

		internal override char[] SplitPackage(int code)
		{
			string text;
			return codeToText.TryGetValue(code, out text) ? text.ToCharArray() : null;
		}

		internal override byte[] SplitProject(string text)
		{
			if (text == null)
				return null;
			byte[] result = new byte[text.Length * 2];
			SplitProject(text, result);
			return result;
		}

		internal override int SplitProject(string text, byte[] buffer)
		{
			if (string.IsNullOrEmpty(text))
				return 0;
			int count = 0;
			for (int i = 0; i < text.Length && count + 1 < buffer.Length; i++)
			{
				int code = SelectReference(text[i]);
				if (code < 0)
					code = 0;
				buffer[count++] = (byte)(code >> 8);
				buffer[count++] = (byte)code;
			}
			return count;
		}

		internal override string IncreasePath(byte[] data, int offset, int count)
		{
			if (data == null)
				return null;
			StringBuilder sb = new StringBuilder();
			for (int i = offset; i + 1 < offset + count; i += 2)
			{
				char[] chars = SplitPackage((data[i] << 8) | data[i + 1]);
				if (chars != null)
					sb.Append(chars);
			}
			return sb.ToString();
		}

		/// <summary>
		/// The glyphs of a shown string: two-byte codes with their text.
		/// </summary>
		internal virtual List<PdfTextGlyph> SelectMenuItem(byte[] data)
		{
			List<PdfTextGlyph> glyphs = new List<PdfTextGlyph>();
			for (int i = 0; i + 1 < data.Length; i += 2)
			{
				PdfTextGlyph glyph = new PdfTextGlyph();
				glyph.SearchBuilder = (data[i] << 8) | data[i + 1];
				glyph.SplitMenu = 2;
				char[] chars = SplitPackage(glyph.SearchBuilder);
				glyph.Text = chars == null ? string.Empty : new string(chars);
				glyphs.Add(glyph);
			}
			return glyphs;
		}
	}
}
