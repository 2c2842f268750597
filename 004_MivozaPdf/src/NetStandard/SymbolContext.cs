// Stand-in for the JBIG2 decoder context CommandSerializer fills (missing from the tree), written from its calls.
using System.Collections.Generic;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
	internal class SymbolContext
	{
		internal StoreEditor handler;
		internal SymbolContext syncObjectLength;
		internal AssistantCollection uri;
		internal byte[] firstName;
		internal int uriCollection;
		internal uint containerAvailable;
		internal uint nextAddress;
		internal byte lastName;
		internal int firstVersion;
		internal int lastPath;
		internal int keywordsPosition;
		internal List<NodeAttribute> cancelLength;
		internal int lockLength;
		internal int messageHeader;
		internal int propStoreHeader;
		internal List<PcitureInfo> pathAvailable;

		// The segments read so far (header and data), handed to the JBIG2 decoder.
		internal MemoryStream segments = new MemoryStream();
	}
}
