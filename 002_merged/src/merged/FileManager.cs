using System.IO;

namespace merged
{
	/// <summary>
	/// Written from its caller (ServerQueue, which reads a record either from MessagePack bytes or
	/// from this): a stream that holds an already read Python value (file, a PythonDictionary)
	/// instead of bytes to unpack; it has no bytes of its own.
	/// </summary>
	public sealed class FileManager : MemoryStream
	{
		public readonly object @file;

		public FileManager(object value)
		{
			this.@file = value;
		}
	}
}
