using System;

namespace merged
{
	/// <summary>
	/// Flags of a source entry: userDataList marks one that must be copied before it is read,
	/// previousMessage one that cannot be read at all.
	/// </summary>
	[Flags]
	public enum ComponentTable
	{
		lockCollection = 0,
		userDataList = 1,
		previousMessage = 2
	}
}
