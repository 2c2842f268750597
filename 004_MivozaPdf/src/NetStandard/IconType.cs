/*
 * Internal enumeration with four members, given the implicit values 0 through 3 in declaration
 * order.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum IconType
	{
		handler,
		syncObjectLength,
		firstName,
		uriCollection,
	}
}
