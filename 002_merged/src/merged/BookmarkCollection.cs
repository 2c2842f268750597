/*
 * Picks a PackageContext for a file by reading its first 24 bytes and asking each candidate in a
 * fixed list whether it accepts them. The path and stream overloads both pass their bytes to the
 * byte-array overload.
 */
using System.IO;

namespace merged
{
	public static class BookmarkCollection
	{
		/// <summary>
		/// Order matters, because the first entry whose check passes is returned and earlier
		/// entries win.
		/// </summary>
		static readonly PackageContext[] urlInitialized = new PackageContext[]
		{
			PackageContext.urlInitialized,
			PackageContext.userDataHandle,
			PackageContext.childOutput,
			PackageContext.idHandle,
			PackageContext.managerAvailable,
			PackageContext.outputEnabled,
			PackageContext.rootAddress,
			PackageContext.userDataLength,
			PackageContext.parentReason
		};
		public static PackageContext PublishResource(Stream headerFile)
		{
			byte[] header = new byte[24];
			int bytesRead = headerFile.Read(header, 0, header.Length);
			return PublishResource(header);
		}
		public static PackageContext PublishResource(string path)
		{
			using (System.IO.FileStream stream = new System.IO.FileStream(path, FileMode.Open))
			{
				return PublishResource(stream);
			}
		}
		public static PackageContext PublishResource(byte[] header)
		{
			foreach (PackageContext format in urlInitialized)
			{
				if (format.FreeDevice(header))
					return format;
			}

			// Fallback when no candidate in the list accepts the header.
			return PackageContext.queryHandle;
		}
	}
}
