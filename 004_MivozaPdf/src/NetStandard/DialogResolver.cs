/*
 * Declares a two-value enum, zero and one.
 */
namespace Mivoza.Pdf.NetStandard
{
	enum DialogResolver
	{
		currentAddress,
		nextLine
	}
}
