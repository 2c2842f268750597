// Reads the little-endian fields of a GIF stream (screen and image descriptors). Missing from the
// tree; written from its callers (GifDecoder, MenuItemConverter).
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
	internal class ComponentService
	{
		private Stream input;

		internal ComponentService(Stream input)
		{
			this.input = input;
		}

		/// <summary>
		/// Reads one byte; -1 at the end of the stream.
		/// </summary>
		internal int RemoveIcon()
		{
			return input.ReadByte();
		}

		/// <summary>
		/// Reads an unsigned 16 bit little-endian number.
		/// </summary>
		internal int BatchBuildConnection()
		{
			int low = input.ReadByte();
			int high = input.ReadByte();
			return low | (high << 8);
		}
	}
}
