using System.Collections.Generic;
using System.IO;

namespace merged
{
	/// <summary>
	/// Which backups a command-line command works on: the device's udid (null for any) and the
	/// folders to look in (the default folders when empty).
	/// </summary>
	public interface ProjectResolver
	{
		string Udid { get; }

		List<string> DeleteBuilder { get; }

		/// <summary>
		/// Writes the command's usage for the option group to writer.
		/// </summary>
		void RebuildBuilder (TextWriter writer, string group);
	}
}
