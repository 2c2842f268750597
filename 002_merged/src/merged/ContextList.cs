using System.IO;

namespace merged
{
	/// <summary>
	/// The application's icon, kept as the image file's bytes; each read opens a new stream.
	/// </summary>
	public sealed class ContextList
	{
		readonly byte[] lockCollection;

		public ContextList(byte[] image)
		{
			lockCollection = image;
		}

		public Stream ToggleRegistry()
		{
			return new MemoryStream(lockCollection, false);
		}
	}
}
