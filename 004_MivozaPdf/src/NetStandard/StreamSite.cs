// The content-stream writer: writes PDF syntax (text, numbers, colours) to a stream. Missing from
// the tree; written from its callers.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
	internal static class StreamSite
	{
		/// <summary>
		/// Writes text as single bytes (each char's low byte).
		/// </summary>
		internal static void CheckActivator(this Stream stream, string text)
		{
			if (string.IsNullOrEmpty(text))
				return;
			byte[] bytes = new byte[text.Length];
			for (int i = 0; i < text.Length; i++)
				bytes[i] = (byte)text[i];
			stream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Writes an integer followed by a space.
		/// </summary>
		internal static void SearchBuilder(this Stream stream, long value)
		{
			CheckActivator(stream, value.ToString(CultureInfo.InvariantCulture) + " ");
		}

		/// <summary>
		/// Writes integers, each followed by a space.
		/// </summary>
		internal static void SearchBuilder(Stream stream, long[] values)
		{
			for (int i = 0; i < values.Length; i++)
				SearchBuilder(stream, values[i]);
		}

		/// <summary>
		/// Writes numbers, each followed by a space.
		/// </summary>
		internal static void BatchBuildConnection(Stream stream, params double[] values)
		{
			BatchBuildConnection(stream, values, 0, values.Length);
		}

		/// <summary>
		/// Writes count numbers from values[start], each followed by a space.
		/// </summary>
		internal static void BatchBuildConnection(Stream stream, double[] values, int start, int count)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = start; i < start + count; i++)
			{
				sb.Append(FormatNumber(values[i]));
				sb.Append(' ');
			}
			CheckActivator(stream, sb.ToString());
		}

		/// <summary>
		/// Writes a device colour (1 component gray, 3 RGB, 4 CMYK) with its stroke or fill operator.
		/// </summary>
		internal static void GenerateEmulator(Stream stream, double[] components, int start, int count, bool stroke)
		{
			BatchBuildConnection(stream, components, start, count);
			string op;
			switch (count)
			{
				case 1: op = "g"; break;
				case 4: op = "k"; break;
				default: op = "rg"; break;
			}
			CheckActivator(stream, (stroke ? op.ToUpperInvariant() : op) + "\n");
		}

		/// <summary>
		/// Formats a number the way PDF wants it: invariant, no exponent, at most 6 decimals.
		/// </summary>
		internal static string FormatNumber(double value)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
				value = 0;
			if (value == Math.Floor(value) && Math.Abs(value) < 1e15)
				return ((long)value).ToString(CultureInfo.InvariantCulture);
			string text = value.ToString("0.######", CultureInfo.InvariantCulture);
			return text == "-0" ? "0" : text;
		}
	}
}
