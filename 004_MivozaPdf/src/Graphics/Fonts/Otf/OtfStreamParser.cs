// Reads an OpenType/TrueType font (or one font of a collection) from a stream: its table
// directory tells OtfParser where each table is. Missing from the tree; written from its
// callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OtfStreamParser : OtfParser
	{
		private static readonly Dictionary<OtfTableTag, string> tagNames = new Dictionary<OtfTableTag, string>
		{
			{ OtfTableTag.Avar, "avar" }, { OtfTableTag.Cbdt, "CBDT" }, { OtfTableTag.Cblc, "CBLC" }, { OtfTableTag.Cff, "CFF " },
			{ OtfTableTag.Cmap, "cmap" }, { OtfTableTag.Colr, "COLR" }, { OtfTableTag.Cpal, "CPAL" }, { OtfTableTag.Cvt, "cvt " },
			{ OtfTableTag.Dsig, "DSIG" }, { OtfTableTag.Fpgm, "fpgm" }, { OtfTableTag.Glyf, "glyf" }, { OtfTableTag.Gsub, "GSUB" },
			{ OtfTableTag.Head, "head" }, { OtfTableTag.Hhea, "hhea" }, { OtfTableTag.Hmtx, "hmtx" }, { OtfTableTag.Kern, "kern" },
			{ OtfTableTag.Loca, "loca" }, { OtfTableTag.Maxp, "maxp" }, { OtfTableTag.Name, "name" }, { OtfTableTag.Os2, "OS/2" },
			{ OtfTableTag.Post, "post" }, { OtfTableTag.Prep, "prep" }, { OtfTableTag.Svg, "SVG " },
		};

		private Dictionary<string, KeyValuePair<uint, uint>> directory = new Dictionary<string, KeyValuePair<uint, uint>>();

		/// <summary>
		/// A parser reading the default tables of the first font of stream.
		/// </summary>
		public OtfStreamParser(Stream stream) : this(stream, 0, null)
		{
		}

		/// <summary>
		/// A parser reading tags (the default tables when null) of font index of stream.
		/// </summary>
		public OtfStreamParser(Stream stream, int index, OtfTableTag[] tags) : base(tags ?? handler)
		{
			if (!stream.CanSeek)
			{
				MemoryStream copy = new MemoryStream();
				stream.CopyTo(copy);
				copy.Position = 0;
				stream = copy;
			}
			otfStream = stream;
			bool valid = true;
			long start = stream.Position;
			uint version = OtfTable.JoinDomain(stream, ref valid);
			if (version == 0x74746366) // 'ttcf': font collection
			{
				OtfTable.JoinDomain(stream, ref valid); // collection version
				uint count = OtfTable.JoinDomain(stream, ref valid);
				if (index < 0 || index >= count)
					throw new ArgumentOutOfRangeException("index");
				stream.Seek(4L * index, SeekOrigin.Current);
				uint offset = OtfTable.JoinDomain(stream, ref valid);
				stream.Position = start + offset;
				OtfTable.JoinDomain(stream, ref valid); // font version
				start = stream.Position - 4;
			}
			int tables = OtfTable.Attach(stream, ref valid);
			stream.Seek(6, SeekOrigin.Current);
			byte[] tag = new byte[4];
			for (int i = 0; i < tables && valid; i++)
			{
				OtfTable.InsertMemory(stream, tag, ref valid);
				OtfTable.JoinDomain(stream, ref valid); // checksum
				uint tableOffset = OtfTable.JoinDomain(stream, ref valid);
				uint tableLength = OtfTable.JoinDomain(stream, ref valid);
				// Offsets are from the start of the file, also in a collection.
				directory[System.Text.Encoding.ASCII.GetString(tag)] = new KeyValuePair<uint, uint>(tableOffset, tableLength);
			}
			if (!valid)
				throw new Core.Exceptions.PdfInvalidDataException("Invalid font data.");
		}

		/// <summary>
		/// Reads the tables, in the order the parser was given.
		/// </summary>
		internal override void BatchBuildConnection(CommandSettings settings)
		{
			SplitMenu(settings);
		}

		protected override bool IsOtfTableAvailable(OtfTableTag tableTag)
		{
			string name;
			return tagNames.TryGetValue(tableTag, out name) && directory.ContainsKey(name);
		}

		protected override UInt32 PrepareOtfTableRead(OtfTableTag tableTag)
		{
			KeyValuePair<uint, uint> entry = directory[tagNames[tableTag]];
			otfStream.Position = entry.Key;
			return entry.Value;
		}
	}
}
