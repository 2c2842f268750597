/*
 * Plain data holders for parsed TrueType font tables: the offset table, table directory entries,
 * head, maxp, glyf with its composite parts, post, OS/2, cmap with its encoding records, hhea and
 * hmtx. Each class has only public fields and an empty constructor, and nothing here reads font
 * bytes. Whatever code parses the font is what fills these objects and keeps their fields
 * consistent. DirectoryEntry is the only type with logic: it turns its packed 32-bit tag into a
 * four-character name for display. The EditorBrowsable attribute hides every class from editor
 * completion lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.Graphics.Fonts.TrueType
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OffsetTable
	{
		public OffsetTable()
		{
		}

		public double SfntVersion;

		public ushort NumTables;

		public ushort SearchRange;

		public ushort EntryRange;

		public ushort RangeShift;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DirectoryEntry
	{
		public DirectoryEntry()
		{
		}

		public uint Tag;

		public uint CheckSum;

		public uint Offset;

		public uint Length;

		/// <summary>
		/// Holds the entry's table bytes; nothing in this class checks that its size matches Length
		/// or Offset.
		/// </summary>
		public byte[] TableData;

		/// <summary>
		/// Takes the tag's four bytes from the most significant to the least, one character each,
		/// so a tag whose bytes are 0x68, 0x65, 0x61, 0x64 reads as "head".
		/// </summary>
		public string TagName => string.Format("{0}{1}{2}{3}", new object[]
		{
			(char)(this.Tag >> 24 & 255U),
			(char)(this.Tag >> 16 & 255U),
			(char)(this.Tag >> 8 & 255U),
			(char)(this.Tag & 255U)
		});

		public override string ToString()
		{
			// Invariant culture keeps the numbers formatted the same on every machine; the raw Tag
			// is printed as its unsigned decimal value next to the decoded name.
			return string.Format(CultureInfo.InvariantCulture, "{0}; Tag: {1}; Offset: {2}; Length: {3}", new object[]
			{
				this.TagName,
				this.Tag,
				this.Offset,
				this.Length
			});
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class HeadTable
	{
		public HeadTable()
		{
		}

		public double Version;

		public double FontRevision;

		public ushort Flags;

		public ushort UnitsPerEm;

		public int Created1;

		public int Created2;

		public int Modified1;

		public int Modified2;

		/// <summary>
		/// No length is enforced here; the array stays null until something assigns it.
		/// </summary>
		public double[] Bounds;

		public ushort MacStyle;

		public short FontDirection;

		public int IndexToLocFormat;

		public int GlyphDataFormat;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class MaxpTable
	{
		public MaxpTable()
		{
		}

		public double Version;

		public uint NumGlyphs;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CompositeGlyph
	{
		public CompositeGlyph()
		{
		}

		public int Flags;

		public int GlyphIndex;

		public int Argument1;

		public int Argument2;

		public double XScale;

		public double YScale;

		public double Scale01;

		public double Scale10;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class GlyfTable
	{
		public GlyfTable()
		{
		}

		/// <summary>
		/// Returns the base result, which is just the type name, so glyph data does not show in the
		/// debugger or in logs.
		/// </summary>
		public override string ToString()
		{
			return base.ToString();
		}

		public int NumberOfContours;

		public int XMin;

		public int YMin;

		public int XMax;

		public int YMax;

		/// <summary>
		/// These arrays are null until assigned, and nothing here keeps their lengths in step with
		/// NumberOfContours or with each other.
		/// </summary>
		public ushort[] EndPtsOfContours;

		public PdfPoint[] Points;

		public byte[] Flags;

		public CompositeGlyph[] Composites;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PostTable
	{
		public PostTable()
		{
		}

		public double Version;

		public double ItalicAngle;

		public int UnderlinePosition;

		public int UnderlineThickness;

		public uint IsFixedPitch;

		public string[] GlyphNames;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OS2Table
	{
		public OS2Table()
		{
		}

		public short AvgCharWidth;

		public int WeightClass;

		public int WidthClass;

		public short Type;

		public short SubscriptXSize;

		public short SubscriptYSize;

		public short SubscriptXOffset;

		public short SubscriptYOffset;

		public short SuperscriptXSize;

		public short SuperscriptYSize;

		public short SuperscriptXOffset;

		public short SuperscriptYOffset;

		public short StrikeoutSize;

		public short StrikeoutPosition;

		public short FamilyClass;

		public byte[] Panose;

		public byte[] VendorID;

		public int Selection;

		public int FirstCharIndex;

		public int LastCharIndex;

		public short TypoAscender;

		public short TypoDescender;

		public short TypoLineGap;

		public short TypoLeading;

		public int WinAscent;

		public int WinDescent;

		public int CodePageRange1;

		public int CodePageRange2;

		public int XHeight;

		public int CapHeight;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class EncodingRecord
	{
		public EncodingRecord()
		{
		}

		public ushort PlatformID;

		public ushort EncodingID;

		public int Offset;

		public ushort Language;

		public ushort Format;

		public PdfFontEncoding Encoding;

		/// <summary>
		/// Created with the record, so a new record's map is empty rather than null, unlike the
		/// array fields in the other classes.
		/// </summary>
		public Dictionary<char, int> EncodingMap = new Dictionary<char, int>();
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CmapTable
	{
		public CmapTable()
		{
		}

		public double Version;

		public ushort NumTables;

		public EncodingRecord[] EncodingRecords;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class HheaTable
	{
		public HheaTable()
		{
		}

		public uint Version;

		public int Ascender;

		public int Descender;

		public int LineGap;

		public int AdvanceWidthMax;

		public int MinLeftSideBearing;

		public int MinRightSideBearing;

		public int XMaxExtent;

		public int CaretSlopRise;

		public int CaretSlopRun;

		public int CaretOffset;

		public int MetricDataFormat;

		public int NumberOfHMetrics;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class HmtxTable
	{
		public HmtxTable()
		{
		}

		/// <summary>
		/// The three arrays are independent, and nothing here ties their lengths to each other or
		/// to a glyph count.
		/// </summary>
		public ushort[] Widths;

		public ushort[] AdvanceWidth;

		public short[] LeftSideBearing;
	}
}
