// Byte and name helpers of the parser and writer: name escaping, whitespace, byte comparison.
// Missing from the tree; written from its callers.
using System;
using System.Globalization;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
	internal static class OutlineResolver
	{
		private const string Delimiters = "()<>[]{}/%#";

		/// <summary>
		/// Escapes a name for writing: bytes outside '!'..'~' and delimiters become #xx. When
		/// hasSlash is true the leading "/" is kept as it is.
		/// </summary>
		internal static string SearchBuilder(string name, bool hasSlash)
		{
			if (name == null)
				return null;
			StringBuilder sb = new StringBuilder(name.Length + 4);
			int start = 0;
			if (hasSlash && name.StartsWith("/"))
			{
				sb.Append('/');
				start = 1;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(name.Substring(start));
			foreach (byte b in bytes)
			{
				if (b < 33 || b > 126 || Delimiters.IndexOf((char)b) >= 0)
					sb.Append('#').Append(b.ToString("X2", CultureInfo.InvariantCulture));
				else
					sb.Append((char)b);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Escapes a name given without its leading "/".
		/// </summary>
		internal static string SearchBuilder(string name)
		{
			return SearchBuilder(name, false);
		}

		/// <summary>
		/// Undoes the #xx escapes of a name (given without its "/").
		/// </summary>
		internal static string SplitMenu(string name)
		{
			if (name == null || name.IndexOf('#') < 0)
				return name;
			var bytes = new System.Collections.Generic.List<byte>();
			for (int i = 0; i < name.Length; i++)
			{
				if (name[i] == '#' && i + 2 < name.Length &&
					int.TryParse(name.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int code))
				{
					bytes.Add((byte)code);
					i += 2;
				}
				else
				{
					foreach (byte b in Encoding.UTF8.GetBytes(name[i].ToString()))
						bytes.Add(b);
				}
			}
			return Encoding.UTF8.GetString(bytes.ToArray());
		}

		/// <summary>
		/// Parses an enum from a PDF name ("/Value" or "Value"); the default when unknown.
		/// </summary>
		internal static T IncreaseDrive<T>(this string name, T defaultValue) where T : struct
		{
			if (string.IsNullOrEmpty(name))
				return defaultValue;
			if (name.StartsWith("/"))
				name = name.Substring(1);
			T result;
			return Enum.TryParse<T>(name, out result) ? result : defaultValue;
		}

		/// <summary>
		/// True for PDF white-space bytes.
		/// </summary>
		internal static bool ReduceTreeNode(int b)
		{
			return b == 0 || b == 9 || b == 10 || b == 12 || b == 13 || b == 32;
		}

		/// <summary>
		/// True when length bytes of a from aStart equal those of b from bStart.
		/// </summary>
		internal static bool CheckActivator(byte[] a, int aStart, byte[] b, int bStart, int length)
		{
			if (aStart + length > a.Length || bStart + length > b.Length)
				return false;
			for (int i = 0; i < length; i++)
				if (a[aStart + i] != b[bStart + i])
					return false;
			return true;
		}

		/// <summary>
		/// Index of the first place at or after start where buffer holds pattern, or -1.
		/// </summary>
		internal static int GenerateEmulator(byte[] buffer, int start, byte[] pattern)
		{
			for (int i = start; i + pattern.Length <= buffer.Length; i++)
				if (CheckActivator(buffer, i, pattern, 0, pattern.Length))
					return i;
			return -1;
		}
	}
}
