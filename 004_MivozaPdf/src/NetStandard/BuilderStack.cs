// Stand-in for the zlib codec DialogTree drives (missing from the tree), written from its calls over
// System.IO.Compression: input handler[syncObjectLength..] of firstName bytes, output
// containerAvailable[nextAddress..] of uri bytes; results 0 (ok), 1 (stream end), -3 (data error).
using System;
using System.IO;
using System.IO.Compression;

namespace Mivoza.Pdf.NetStandard
{
	internal class BuilderStack
	{
		internal byte[] handler;
		internal int syncObjectLength;
		internal int firstName;
		internal byte[] containerAvailable;
		internal int nextAddress;
		internal int uri;
		internal XmlFileType propStoreHeader;

		private MemoryStream pending = new MemoryStream();
		private MemoryStream input;
		private ZLibStream deflater;
		private bool finished;

		// inflateInit
		internal int SaveStore(bool expectHeader)
		{
			input = new MemoryStream();
			return 0;
		}

		// deflateInit
		internal int BatchBuildTemplate(PathFactory level, bool wantHeader)
		{
			deflater = new ZLibStream(pending, level == PathFactory.handler ? CompressionLevel.NoCompression : CompressionLevel.Optimal, true);
			return 0;
		}

		// deflate: the output comes when the stream is finished
		internal int QuoteNode(PcitureService flush)
		{
			if (firstName > 0)
			{
				deflater.Write(handler, syncObjectLength, firstName);
				syncObjectLength += firstName;
				firstName = 0;
			}

			if (flush == PcitureService.containerAvailable && !finished)
			{
				deflater.Dispose();
				finished = true;
				pending.Position = 0;
			}

			return CopyPending();
		}

		// inflate: the data is inflated once the input has run out (a call with no new input)
		internal int DetachDockingPane(PcitureService flush)
		{
			if (firstName > 0)
			{
				input.Write(handler, syncObjectLength, firstName);
				syncObjectLength += firstName;
				firstName = 0;
				return 0;
			}

			if (!finished)
			{
				finished = true;
				input.Position = 0;
				byte[] chunk = new byte[0x4000];
				try
				{
					using (ZLibStream inflater = new ZLibStream(input, CompressionMode.Decompress, true))
					{
						int read;
						while ((read = inflater.Read(chunk, 0, chunk.Length)) > 0)
						{
							pending.Write(chunk, 0, read);
						}
					}
				}
				catch (InvalidDataException)
				{
					if (pending.Length == 0)
					{
						return -3;
					}
				}
				pending.Position = 0;
			}

			return CopyPending();
		}

		private int CopyPending()
		{
			if (!finished)
			{
				return 0;
			}

			int count = pending.Read(containerAvailable, nextAddress, uri);
			nextAddress += count;
			uri -= count;
			return pending.Position == pending.Length ? 1 : 0;
		}

		// deflateEnd
		internal int ExitImage()
		{
			if (deflater != null && !finished)
			{
				deflater.Dispose();
			}
			return 0;
		}

		// inflateEnd
		internal int BatchBuildEmulator()
		{
			input = null;
			return 0;
		}
	}
}
