// The zlib (Flate) coder the filters call; missing from the tree. Written on .NET's own
// System.IO.Compression.ZLibStream.
using System.IO;
using System.IO.Compression;

namespace Mivoza.Pdf.NetStandard
{
	internal class AssistantQueue
	{
		private Stream output;
		private DialogResolver mode;
		private ZLibStream compressor;
		private MemoryStream pending;

		/// <summary>
		/// A coder writing to output: DialogResolver.currentAddress compresses,
		/// DialogResolver.nextLine decompresses.
		/// </summary>
		internal AssistantQueue(Stream output, DialogResolver mode, StreamAttribute level)
		{
			this.output = output;
			this.mode = mode;
			if (mode == DialogResolver.currentAddress)
				compressor = new ZLibStream(output, CompressionLevel.Optimal, true);
			else
				pending = new MemoryStream();
		}

		/// <summary>
		/// Takes count bytes of input. Returns the number of input bytes left over after the end of
		/// the compressed data (0: all taken).
		/// </summary>
		internal int ShowGroup(byte[] buffer, int offset, int count)
		{
			if (compressor != null)
				compressor.Write(buffer, offset, count);
			else
				pending.Write(buffer, offset, count);
			return 0;
		}

		/// <summary>
		/// Finishes: writes the remaining output.
		/// </summary>
		internal void ExtractPciture()
		{
			if (compressor != null)
			{
				compressor.Flush();
				return;
			}
			pending.Position = 0;
			byte[] buffer = new byte[16384];
			using (ZLibStream inflater = new ZLibStream(pending, CompressionMode.Decompress, true))
			{
				try
				{
					int read;
					while ((read = inflater.Read(buffer, 0, buffer.Length)) > 0)
						output.Write(buffer, 0, read);
				}
				catch (InvalidDataException)
				{
					// Damaged or truncated data: what was decoded so far stays.
				}
			}
			pending.SetLength(0);
		}

		/// <summary>
		/// Ends the coder; the output stream stays open.
		/// </summary>
		internal void AddDockingPane()
		{
			if (compressor != null)
			{
				compressor.Dispose();
				compressor = null;
			}
		}
	}
}
