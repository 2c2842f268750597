using System;

using AppKit;

namespace merged
{
	/// <summary>
	/// What a table row keeps between layouts: its cell view, and the height measured for that
	/// view at the width ww (NaN until it is measured).
	/// </summary>
	public sealed class ProjectInfo
	{
		public NSView activeQuery;

		public nfloat ww = nfloat.NaN;

		public nfloat lineAvailable;
	}
}
