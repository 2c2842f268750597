/*
 * Flags enumeration in which each member is a single bit. The members are declared out of bit
 * order, and bits 3 through 11 have no member.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
	[Flags]
	internal enum TemplateInvoker
	{
		handler = 1,
		syncObjectLength = 1 << 1,
		firstName = 1 << 2,
		uriCollection = 1 << 14,
		containerAvailable = 1 << 15,
		nextAddress = 1 << 16,
		/// <summary>
		/// This uses the same bit (1 &lt;&lt; 25) as messageHeader, so a test for either flag
		/// matches both.
		/// </summary>
		uri = 1 << 25,
		lastName = 1 << 12,
		firstVersion = 1 << 13,
		keywordsPosition = 1 << 20,
		cancelLength = 1 << 22,
		lastPath = 1 << 23,
		lockLength = 1 << 24,
		messageHeader = 1 << 25,
		propStoreHeader = 1 << 17,
		pathAvailable = 1 << 18,
		address = 1 << 19,
		lastData = 1 << 21,
		messageMap = 1 << 26,
	}
}
