using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace merged
{
	/// <summary>
	/// A file that a view model shows, wherever it is kept: it opens for reading and copies itself
	/// to a path.
	/// </summary>
	public abstract class ReferenceDictionary
	{
		/// <summary>
		/// Where the file is on this machine.
		/// </summary>
		public string PathOnDisk { get; protected set; }

		public abstract Task<Stream> OpenServer (CancellationToken token);

		public abstract Task RegisterDisk (string destinationFile, CancellationToken token);
	}
}
