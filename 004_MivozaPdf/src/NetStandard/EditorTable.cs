// Text, number and date conversions between .NET values and their PDF byte forms. Missing from
// the tree; written from its callers.
using System;
using System.Globalization;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
	internal static class EditorTable
	{
		/// <summary>
		/// Parses an ASCII number from length bytes of buffer at start.
		/// </summary>
		internal static double BatchBuildConnection(byte[] buffer, int start, int length)
		{
			string text = Encoding.ASCII.GetString(buffer, start, length);
			double value;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				return value;
			return 0;
		}

		/// <summary>
		/// Bytes as a PDF hex string: upper-case hexadecimal text in angle brackets.
		/// </summary>
		internal static string ReduceTreeNode(byte[] data)
		{
			if (data == null)
				return string.Empty;
			StringBuilder sb = new StringBuilder(data.Length * 2 + 2);
			foreach (byte b in data)
				sb.Append(b.ToString("X2", CultureInfo.InvariantCulture));
			return "<" + sb.ToString() + ">";
		}

		/// <summary>
		/// A text string's bytes: single bytes when every char fits in Latin-1, else UTF-16BE with
		/// its byte order mark.
		/// </summary>
		internal static byte[] GenerateEmulator(string text)
		{
			if (text == null)
				return null;
			bool wide = false;
			foreach (char c in text)
				if (c > 255) { wide = true; break; }
			if (!wide)
			{
				byte[] bytes = new byte[text.Length];
				for (int i = 0; i < text.Length; i++)
					bytes[i] = (byte)text[i];
				return bytes;
			}
			byte[] body = Encoding.BigEndianUnicode.GetBytes(text);
			byte[] result = new byte[body.Length + 2];
			result[0] = 0xFE;
			result[1] = 0xFF;
			Buffer.BlockCopy(body, 0, result, 2, body.Length);
			return result;
		}

		/// <summary>
		/// Decodes a text string's bytes (UTF-16BE with byte order mark, UTF-8 with its mark, else
		/// single bytes).
		/// </summary>
		internal static string CheckActivator(byte[] data, int start, int length)
		{
			if (length >= 2 && data[start] == 0xFE && data[start + 1] == 0xFF)
				return Encoding.BigEndianUnicode.GetString(data, start + 2, length - 2);
			if (length >= 3 && data[start] == 0xEF && data[start + 1] == 0xBB && data[start + 2] == 0xBF)
				return Encoding.UTF8.GetString(data, start + 3, length - 3);
			StringBuilder sb = new StringBuilder(length);
			for (int i = start; i < start + length; i++)
				sb.Append((char)data[i]);
			return sb.ToString();
		}

		/// <summary>
		/// A date in PDF form: D:YYYYMMDDHHmmSS+HH'mm'.
		/// </summary>
		internal static string SplitMenu(DateTime value)
		{
			TimeSpan offset = value.Kind == DateTimeKind.Utc ? TimeSpan.Zero : TimeZoneInfo.Local.GetUtcOffset(value);
			string sign = offset < TimeSpan.Zero ? "-" : "+";
			offset = offset.Duration();
			return "D:" + value.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + sign +
				offset.Hours.ToString("00", CultureInfo.InvariantCulture) + "'" + offset.Minutes.ToString("00", CultureInfo.InvariantCulture) + "'";
		}

		/// <summary>
		/// A date in XMP form (ISO 8601 with offset).
		/// </summary>
		internal static string SearchBuilder(DateTime value)
		{
			return new DateTimeOffset(value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(value, DateTimeKind.Local) : value)
				.ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Parses a PDF date (D:YYYYMMDDHHmmSSOHH'mm', any tail may be left out).
		/// </summary>
		internal static DateTime RemoveIcon(string text)
		{
			if (string.IsNullOrEmpty(text))
				return DateTime.MinValue;
			if (text.StartsWith("D:"))
				text = text.Substring(2);
			int[] parts = { 0, 1, 1, 0, 0, 0 };
			int[] widths = { 4, 2, 2, 2, 2, 2 };
			int pos = 0;
			for (int i = 0; i < parts.Length && pos + widths[i] <= text.Length; i++)
			{
				int value;
				if (!int.TryParse(text.Substring(pos, widths[i]), NumberStyles.None, CultureInfo.InvariantCulture, out value))
					break;
				parts[i] = value;
				pos += widths[i];
			}
			try
			{
				DateTime local = new DateTime(parts[0], Math.Max(1, parts[1]), Math.Max(1, parts[2]), parts[3], parts[4], parts[5]);
				if (pos < text.Length && (text[pos] == '+' || text[pos] == '-' || text[pos] == 'Z'))
				{
					int hours = 0, minutes = 0;
					string rest = text.Substring(pos + 1).Replace("'", "");
					if (rest.Length >= 2) int.TryParse(rest.Substring(0, 2), out hours);
					if (rest.Length >= 4) int.TryParse(rest.Substring(2, 2), out minutes);
					TimeSpan offset = new TimeSpan(hours, minutes, 0);
					if (text[pos] == '-') offset = -offset;
					return new DateTimeOffset(local, offset).LocalDateTime;
				}
				return local;
			}
			catch (ArgumentOutOfRangeException)
			{
				return DateTime.MinValue;
			}
		}
	}
}
