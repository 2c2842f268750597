// Base of the OpenType tables, with the big-endian readers the tables use. Missing from the tree;
// written from its callers (the table classes and OtfParser).
using System;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
	/// <summary>
	/// An OpenType font table.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OtfTable
	{
		/// <summary>
		/// The table's tag.
		/// </summary>
		internal OtfTableTag tag;

		/// <summary>
		/// False once a read ran past the end of the data.
		/// </summary>
		internal bool isValid = true;

		internal byte[] tableData;

		/// <summary>
		/// Gets the table's tag.
		/// </summary>
		public OtfTableTag Tag
		{
			get { return tag; }
		}

		/// <summary>
		/// True when the table was read completely.
		/// </summary>
		internal bool IsValid
		{
			get { return isValid; }
			set { isValid = value; }
		}

		/// <summary>
		/// The raw bytes of the table.
		/// </summary>
		internal byte[] TableData
		{
			get { return tableData; }
			set { tableData = value; }
		}

		/// <summary>
		/// A table kept only as raw bytes (the parser fills TableData).
		/// </summary>
		internal static OtfTable BatchBuildNode(Stream stream, UInt32 length)
		{
			return new OtfTable();
		}

		private static int ReadByte(Stream stream, ref bool isValid)
		{
			int b = stream.ReadByte();
			if (b < 0)
			{
				isValid = false;
				return 0;
			}
			return b;
		}

		/// <summary>
		/// Reads one unsigned byte.
		/// </summary>
		internal static byte FormatPackage(Stream stream, ref bool isValid)
		{
			return (byte)ReadByte(stream, ref isValid);
		}

		/// <summary>
		/// Reads a big-endian unsigned 16 bit value.
		/// </summary>
		internal static ushort Attach(Stream stream, ref bool isValid)
		{
			int high = ReadByte(stream, ref isValid);
			int low = ReadByte(stream, ref isValid);
			return (ushort)((high << 8) | low);
		}

		/// <summary>
		/// Reads a big-endian unsigned 16 bit value.
		/// </summary>
		internal static ushort ReadUInt16(Stream stream, ref bool isValid)
		{
			return Attach(stream, ref isValid);
		}

		/// <summary>
		/// Reads a big-endian signed 16 bit value.
		/// </summary>
		internal static Int16 ChangeSelection(Stream stream, ref bool isValid)
		{
			return (Int16)Attach(stream, ref isValid);
		}

		/// <summary>
		/// Reads a big-endian unsigned 32 bit value.
		/// </summary>
		internal static uint JoinDomain(Stream stream, ref bool isValid)
		{
			uint high = Attach(stream, ref isValid);
			uint low = Attach(stream, ref isValid);
			return (high << 16) | low;
		}

		/// <summary>
		/// Reads a 16.16 fixed point value.
		/// </summary>
		internal static double JoinPartition(Stream stream, ref bool isValid)
		{
			return (int)JoinDomain(stream, ref isValid) / 65536.0;
		}

		/// <summary>
		/// Reads a 2.14 fixed point value.
		/// </summary>
		internal static double HideBookmark(Stream stream, ref bool isValid)
		{
			return ChangeSelection(stream, ref isValid) / 16384.0;
		}

		/// <summary>
		/// Fills values with big-endian unsigned 16 bit values.
		/// </summary>
		internal static void ReadArrayUint16(Stream stream, ushort[] values, ref bool isValid)
		{
			for (int i = 0; i < values.Length; i++)
				values[i] = Attach(stream, ref isValid);
		}

		/// <summary>
		/// Fills values with big-endian unsigned 16 bit values.
		/// </summary>
		internal static void CloneContext(Stream stream, ushort[] values, ref bool isValid)
		{
			ReadArrayUint16(stream, values, ref isValid);
		}

		/// <summary>
		/// Fills values with big-endian unsigned 32 bit values.
		/// </summary>
		internal static void GenerateControl(Stream stream, uint[] values, ref bool isValid)
		{
			for (int i = 0; i < values.Length; i++)
				values[i] = JoinDomain(stream, ref isValid);
		}

		/// <summary>
		/// Fills values with bytes.
		/// </summary>
		internal static void InsertMemory(Stream stream, byte[] values, ref bool isValid)
		{
			int read = 0;
			while (read < values.Length)
			{
				int n = stream.Read(values, read, values.Length - read);
				if (n <= 0)
				{
					isValid = false;
					break;
				}
				read += n;
			}
		}
	}
}
