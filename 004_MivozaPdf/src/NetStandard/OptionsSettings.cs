/*
 * Internal enumeration with three members, given the implicit values 0, 1 and 2.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum OptionsSettings
	{
		handler,
		syncObjectLength,
		firstName
	}
}
