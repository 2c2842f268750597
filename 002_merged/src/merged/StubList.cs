using System;

namespace merged
{
	/// <summary>
	/// Flags that a data helper carries: fontAvailable lifts the extraction limit, uriList asks for
	/// a higher level before the picker is offered.
	/// </summary>
	[Flags]
	public enum StubList
	{
		fontAvailable = 1,
		uriList = 2
	}
}
