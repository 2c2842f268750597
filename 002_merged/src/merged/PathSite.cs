using System;

using AppKit;

namespace merged
{
	/// <summary>
	/// What a table row keeps between layouts: its cell view, and the height measured for that
	/// view at the width iw (NaN until it is measured).
	/// </summary>
	public sealed class PathSite
	{
		public NSView lockCollection;

		public nfloat iw = nfloat.NaN;

		public nfloat userDataList;
	}
}
