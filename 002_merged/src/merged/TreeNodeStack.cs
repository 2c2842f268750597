using System.Threading;

namespace merged
{
	/// <summary>
	/// A backup's files as the scripts read them (PackageSet.GetPyBackupObject): the files, the
	/// token that stops the reading, and where locations come from. Written from its callers
	/// (PackageSet's handlers, norbera's LineDesigner).
	/// </summary>
	public interface TreeNodeStack : AddinDictionary
	{
		CancellationToken CancellationToken { get; }

		LineToken LocationMode { get; }
	}
}
