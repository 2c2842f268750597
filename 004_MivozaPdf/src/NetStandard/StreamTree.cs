/*
 * Internal enumeration with four members, explicitly numbered 0 through 3.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum StreamTree
	{
		handler = 0,
		syncObjectLength = 1,
		firstName = 2,
		uriCollection = 3,
	}
}
