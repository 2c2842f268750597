using System;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Xml.Serialization;

namespace merged
{
	public sealed class ViewList : DiskOptions
	{
				public ViewList()
		{
		}

		public void IncreaseFile(string input, out string first, out string second, out string third)
		{
			PartitionType.ToggleRegistry(input, out first, out second, out third);
		}

		/// <summary>
		/// The caller owns the returned resolver and must dispose it. Result is read from the
		/// resolver before it is handed back.
		/// </summary>
		public IDisposable PublishResource(out string result)
		{
			OutlineTable packageResolver = EditorOptions.FormatMenuItem((string)null);
			result = OutlineTable.DeleteBitmap(packageResolver);
			return packageResolver;
		}

		public Stream JoinCommand()
		{
			// The temporary file goes when the stream is closed.
			return new System.IO.FileStream(OutlineTable.DeleteBitmap(EditorOptions.FormatMenuItem((string)null)), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite, 4096, FileOptions.DeleteOnClose);
		}
	}
}
