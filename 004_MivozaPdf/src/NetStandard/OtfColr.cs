/*
 * Reads a COLR color glyph table: base glyph records keyed by glyph id, and a flat array of layer
 * records. Each base record gives a first layer index and a layer count, so its layers are
 * CopyRegistry[PublishAssistant] onward for NavigatePane entries. Each layer pairs a glyph id with
 * a palette index.
 */
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
	internal class ConnectionCollection : OtfTable
	{
		private ushort version;
		/// <summary>
		/// A later record with the same glyph id replaces an earlier one.
		/// </summary>
		private Dictionary<ushort, ActivatorManager> baseGlyphRecords;
		private VectorSettings[] layerRecords;

		internal ConnectionCollection()
		{
			tag = OtfTableTag.Colr;
			baseGlyphRecords = new Dictionary<ushort, ActivatorManager>();
		}

		internal Dictionary<ushort, ActivatorManager> DeleteXmlFile
		{
			get { return baseGlyphRecords; }
		}

		internal VectorSettings[] CopyRegistry
		{
			get { return layerRecords; }
		}

		internal static ConnectionCollection BatchBuildNode(Stream stream, uint length)
		{
			var tableStart = stream.Position;
			ConnectionCollection table = new ConnectionCollection();

			if (length > 0)
				table.IsValid = (tableStart + length <= stream.Length);
			table.version = Attach(stream, ref table.isValid);
			ushort baseGlyphCount = Attach(stream, ref table.isValid);
			var baseGlyphOffset = JoinDomain(stream, ref table.isValid);
			var layerOffset = JoinDomain(stream, ref table.isValid);
			ushort layerCount = Attach(stream, ref table.isValid);

			// Both array offsets count from the COLR start, so the stream seeks there before each
			// array is read.
			stream.Seek(tableStart + baseGlyphOffset, SeekOrigin.Begin);
			for (ushort i = 0; i < baseGlyphCount; i++)
			{
				ActivatorManager record = ActivatorManager.BatchBuildNode(stream, 0);
				table.baseGlyphRecords[record.IncreaseDockingPane] = record;
			}

			// Sized from the header's layerCount, so a count of 0 gives an empty array.
			table.layerRecords = new VectorSettings[layerCount];
			stream.Seek(tableStart + layerOffset, SeekOrigin.Begin);
			for (ushort i = 0; i < layerCount; i++)
			{
				table.layerRecords[i] = VectorSettings.BatchBuildNode(stream, 0);
			}

			return table;
		}
	}

	internal class ActivatorManager : OtfTable
	{
		private ushort glyphId;
		private ushort firstLayerIndex;
		private ushort numLayers;

		internal ActivatorManager()
		{
		}

		internal ushort IncreaseDockingPane
		{
			get { return glyphId; }
		}

		internal ushort PublishAssistant
		{
			get { return firstLayerIndex; }
		}

		internal ushort NavigatePane
		{
			get { return numLayers; }
		}

		/// <summary>
		/// Reads one 6-byte base glyph record at the current position: glyph id, first layer index
		/// and layer count.
		/// </summary>
		internal static ActivatorManager BatchBuildNode(Stream stream, uint length)
		{
			ActivatorManager table = new ActivatorManager();

			if (length > 0)
				table.IsValid = stream.Position + length <= stream.Length;
			table.glyphId = Attach(stream, ref table.isValid);
			table.firstLayerIndex = Attach(stream, ref table.isValid);
			table.numLayers = Attach(stream, ref table.isValid);
			return table;
		}
	}

	internal class VectorSettings : OtfTable
	{
		private ushort glyphId;
		private ushort paletteIndex;

		internal VectorSettings()
		{
		}

		internal ushort IncreaseDockingPane
		{
			get { return glyphId; }
		}

		internal ushort ClearBitmap
		{
			get { return paletteIndex; }
		}

		/// <summary>
		/// Reads one 4-byte layer record: the layer's glyph id and its index into a palette's color
		/// entries.
		/// </summary>
		internal static VectorSettings BatchBuildNode(Stream stream, uint length)
		{
			VectorSettings table = new VectorSettings();

			if (length > 0)
				table.IsValid = stream.Position + length <= stream.Length;
			table.glyphId = Attach(stream, ref table.isValid);
			table.paletteIndex = Attach(stream, ref table.isValid);
			return table;
		}
	}
}
