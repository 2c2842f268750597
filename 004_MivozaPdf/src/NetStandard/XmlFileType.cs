/*
 * Internal enumeration with three members, valued 0, 1 and 2.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum XmlFileType
	{
		handler = 0,
		syncObjectLength = 1,
		firstName = 2,
	}
}
