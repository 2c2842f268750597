/*
 * Internal enumeration with two members, valued 0 and 1.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum TextFileToken
	{
		handler = 0,
		syncObjectLength = 1,
	}
}
