// The OpenType 'post' table: italic angle, fixed pitch flag and glyph names. Missing from the
// tree; written from its callers.
using System;
using System.ComponentModel;
using System.IO;
using System.Text;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OtfPostTable : OtfTable
	{
		internal OtfPostTable()
		{
			tag = OtfTableTag.Post;
		}

		/// <summary>Italic angle in degrees.</summary>
		internal double ItalicAngle { get; set; }

		/// <summary>Non-zero for a fixed pitch font.</summary>
		internal uint IsFixedPitch { get; set; }

		/// <summary>
		/// Name of each glyph given by the table (format 2 names past the 258 standard ones);
		/// null where the table gives none.
		/// </summary>
		internal string[] GlyphNames { get; set; }

		internal static OtfPostTable BatchBuildNode(Stream stream, UInt32 length, int numGlyphs)
		{
			long position = stream.Position;
			OtfPostTable table = new OtfPostTable();
			if (length > 0)
				table.IsValid = position + length <= stream.Length;
			double version = OtfTable.JoinPartition(stream, ref table.isValid);
			table.ItalicAngle = OtfTable.JoinPartition(stream, ref table.isValid);
			OtfTable.ChangeSelection(stream, ref table.isValid); // underline position
			OtfTable.ChangeSelection(stream, ref table.isValid); // underline thickness
			table.IsFixedPitch = OtfTable.JoinDomain(stream, ref table.isValid);
			for (int i = 0; i < 4; i++)
				OtfTable.JoinDomain(stream, ref table.isValid); // memory usage hints
			table.GlyphNames = new string[Math.Max(0, numGlyphs)];
			if (version == 2.0 && table.isValid)
			{
				int count = OtfTable.Attach(stream, ref table.isValid);
				ushort[] indexes = new ushort[count];
				OtfTable.ReadArrayUint16(stream, indexes, ref table.isValid);
				int custom = 0;
				foreach (ushort index in indexes)
					if (index >= 258)
						custom = Math.Max(custom, index - 257);
				string[] names = new string[custom];
				for (int i = 0; i < custom && table.isValid; i++)
				{
					int nameLength = stream.ReadByte();
					if (nameLength < 0)
					{
						table.isValid = false;
						break;
					}
					byte[] bytes = new byte[nameLength];
					OtfTable.InsertMemory(stream, bytes, ref table.isValid);
					names[i] = Encoding.ASCII.GetString(bytes);
				}
				for (int glyph = 0; glyph < count && glyph < table.GlyphNames.Length; glyph++)
					if (indexes[glyph] >= 258 && indexes[glyph] - 258 < names.Length)
						table.GlyphNames[glyph] = names[indexes[glyph] - 258];
			}
			return table;
		}
	}
}
