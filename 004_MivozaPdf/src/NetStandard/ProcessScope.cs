/*
 * Flags enumeration with six single-bit members, a zero member, and a combined member.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
	[System.FlagsAttribute]
	internal enum ProcessScope
	{
		handler = 0,
		syncObjectLength = 0x0001,
		firstName = 2,
		uriCollection = 4,
		containerAvailable = 8,
		nextAddress = 16,
		uri = 32,
		/// <summary>
		/// 1 + 2 + 4 + 8 + 16 + 32 = 63, which sets all six single-bit flags at once.
		/// </summary>
		lastName = syncObjectLength + firstName + uriCollection + containerAvailable + nextAddress + uri,
	}
}
