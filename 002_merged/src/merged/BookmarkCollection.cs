/*
 * Identifies a format from leading bytes: the path and stream overloads read up to 24 bytes into
 * the byte-array overload, which tests each PcitureStream in a fixed order.
 */
using System.IO;

namespace merged
{
	/// <summary>
	/// Tells a file's type by its leading bytes, over the types PcitureStream describes.
	/// </summary>
	public static class BookmarkCollection
	{
		/// <summary>
		/// Order matters: the first format whose ResolveTextFile accepts the header wins.
		/// </summary>
		static readonly PcitureStream[] urlInitialized = new PcitureStream[]
		{
			PcitureStream.nextLine,
			PcitureStream.lastNode,
			PcitureStream.currentLog,
			PcitureStream.urlInitialized,
			PcitureStream.addressCount,
			PcitureStream.propStorePosition,
			PcitureStream.outputCount,
			PcitureStream.messageMap,
			PcitureStream.timerEnabled
		};
		public static PcitureStream PublishResource(Stream headerFile)
		{
			byte[] header = new byte[24];
			// If fewer than 24 bytes are read, the rest of header stays zero.
			int bytesRead = headerFile.Read(header, 0, header.Length);
			return PublishResource(header);
		}
		public static PcitureStream PublishResource(string path)
		{
			using (System.IO.FileStream stream = new System.IO.FileStream(path, FileMode.Open))
			{
				return PublishResource(stream);
			}
		}
		public static PcitureStream PublishResource(byte[] header)
		{
			foreach (PcitureStream format in urlInitialized)
			{
				if (format.ResolveTextFile(header))
					return format;
			}

			// Fallback when no listed format matches.
			return PcitureStream.rootFont;
		}
	}
}
