/*
 * Passes input data into an AssistantQueue bound to one output stream, in the mode
 * FileTree.ShowControl uses, through a reused 16 KB buffer. HideStream may be called several times
 * to feed more input. OpenPane must come last: it finishes the AssistantQueue and rewinds the
 * output to 0.
 */
using System.IO;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NetStandard
{
	internal class XmlFileSite
	{
		private Stream output;
		private AssistantQueue compressor;
		private byte[] buffer = new byte[16 * 1024];

		internal XmlFileSite(Stream output)
		{
			this.output = output;
			compressor = new AssistantQueue(this.output, DialogResolver.currentAddress, StreamAttribute.wrapperAvailable);
		}

		internal void HideStream(Stream input)
		{
			int readBytes = input.Read(buffer, 0, buffer.Length);

			while (readBytes > 0)
			{
				compressor.ShowGroup(buffer, 0, readBytes);
				readBytes = input.Read(buffer, 0, buffer.Length);
			}
		}

		internal void OpenPane()
		{
			compressor.ExtractPciture();
			compressor.AddDockingPane();
			output.Position = 0;
		}
	}
}
