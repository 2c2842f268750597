/*
 * Internal enumeration in which most members are offsets from messageHeader (9). This gives values
 * from 0 through 9, and several pairs of names share a value.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum PathFactory
	{
		handler = 0,
		/// <summary>
		/// 9 - 9 is 0, the same value as handler. firstName and uriCollection both work out to 1,
		/// and firstVersion and keywordsPosition both work out to 6.
		/// </summary>
		syncObjectLength = messageHeader - 9,
		firstName = messageHeader - 8,
		uriCollection = messageHeader - 8,
		containerAvailable = messageHeader - 7,
		nextAddress = messageHeader - 6,
		uri = messageHeader - 5,
		lastName = messageHeader - 4,
		firstVersion = messageHeader - 3,
		keywordsPosition = messageHeader - 3,
		cancelLength = messageHeader - 2,
		lastPath = messageHeader - 1,
		lockLength = messageHeader,
		/// <summary>
		/// Earlier members refer to this member before it is declared, which C# enums allow as long
		/// as no cycle forms. Changing this value shifts every member that is defined relative to
		/// it.
		/// </summary>
		messageHeader = 9,
	}
}
