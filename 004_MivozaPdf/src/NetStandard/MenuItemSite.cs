/*
 * Flags enumeration with five single-bit members and one member that spans a whole byte.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
	[Flags]
	internal enum MenuItemSite
	{
		handler = 0x0001,
		syncObjectLength = 0x0002,
		firstName = 0x0004,
		uriCollection = 0x0008,
		containerAvailable = 0x0010,
		/// <summary>
		/// 0x00FF &lt;&lt; 8 gives 0xFF00 (65280), which covers bits 8 through 15.
		/// </summary>
		nextAddress = 0x00FF << 8,
	}
}
