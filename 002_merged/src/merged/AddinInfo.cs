using System.Diagnostics;
using System.IO;

namespace merged
{
	/// <summary>
	/// Reads the link tool's answers (written from its implementer DockingPaneSerializer and its
	/// caller NetworkDictionary): the target after the tool has run, or the target named by a
	/// line of its output, relative to a folder.
	/// </summary>
	public interface AddinInfo
	{
		PluginHelper PublishResource (Process process, DirectoryInfo source, DirectoryInfo target);

		PluginHelper IncreaseFile (string output, string folder);
	}
}
