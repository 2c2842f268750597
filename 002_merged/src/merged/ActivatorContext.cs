using System;
using AppKit;

namespace merged
{
	/// <summary>
	/// What a message table keeps for one row: the view made for it (keywordsID), the width it
	/// was measured at (uo, NaN until measured) and the height measured then (idMap).
	/// </summary>
	public sealed class ActivatorContext
	{
		public NSView keywordsID;

		public nfloat uo = nfloat.NaN;

		public nfloat idMap;
	}
}
