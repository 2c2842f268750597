using System;

namespace merged
{
	/// <summary>
	/// The optional choices that an export offers on top of its data types, as flags.
	/// </summary>
	[Flags]
	public enum ToolboxInvoker
	{
		versionInstance = 1,
		fontAvailable = 2,
		idAvailable = 4,
		versionSet = 8,
		lineID = 16,
		variableHandle = 32,
		variableMap = 64,
		syncObjectToken = 128
	}
}
