using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace merged
{
	/// <summary>
	/// A backup file whose content can be read: FormatAction opens it, IncreaseServer writes it
	/// to the given path.
	/// </summary>
	public interface DockingPaneHelper : BitmapManager
	{
		Task<Stream> FormatAction(CancellationToken token);

		Task IncreaseServer(string path, CancellationToken token);
	}
}
