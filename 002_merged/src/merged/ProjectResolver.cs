using System.Collections.Generic;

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
	}
}
