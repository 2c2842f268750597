/*
 * Internal enumeration with explicit values that are not contiguous; the declaration order does
 * not follow numeric order.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum MenuSet
	{
		handler = 9,
		syncObjectLength = 12,
		firstName = 4096,
		uriCollection = 256,
		containerAvailable = 257,
		nextAddress = 258,
		uri = 4097,
	}
}
