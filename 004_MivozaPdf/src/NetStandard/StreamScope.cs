// The two-byte identity encoding of Unicode CMaps (Identity-H, Uni*-UCS2-H...): each character is
// written as its 16 bit code. Missing from the tree; written from its callers.
using System.Text;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NetStandard
{
	internal class StreamScope : PdfEncoding
	{
		private static StreamScope saveStore;

		internal StreamScope()
		{
		}

		/// <summary>
		/// The shared instance.
		/// </summary>
		internal static StreamScope SaveStore
		{
			get
			{
				if (saveStore == null)
					saveStore = new StreamScope();
				return saveStore;
			}
		}

		internal override int SelectReference(char character)
		{
			return character;
		}

		internal override char[] SplitPackage(int code)
		{
			return new char[] { (char)code };
		}

		internal override byte[] SplitProject(string text)
		{
			return text == null ? null : Encoding.BigEndianUnicode.GetBytes(text);
		}

		internal override int SplitProject(string text, byte[] buffer)
		{
			if (string.IsNullOrEmpty(text))
				return 0;
			byte[] bytes = Encoding.BigEndianUnicode.GetBytes(text);
			int count = System.Math.Min(bytes.Length, buffer.Length);
			System.Array.Copy(bytes, buffer, count);
			return count;
		}

		internal override string IncreasePath(byte[] data, int offset, int count)
		{
			return data == null ? null : Encoding.BigEndianUnicode.GetString(data, offset, count & ~1);
		}
	}
}
