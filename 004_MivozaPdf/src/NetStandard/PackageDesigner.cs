/*
 * Internal enumeration with five members, explicitly numbered 0 through 4.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum PackageDesigner
	{
		handler = 0,
		syncObjectLength = 1,
		firstName = 2,
		uriCollection = 3,
		containerAvailable = 4,
	}
}
