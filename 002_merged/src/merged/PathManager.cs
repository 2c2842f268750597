using System;

namespace merged
{
	/// <summary>
	/// The feature flags of a data list (DockingPaneList.attributes). A feature asked for is
	/// present only when all its bits are set, so no member is 0.
	/// </summary>
	[Flags]
	public enum PathManager
	{
		nextLine = 1
	}
}
