/*
 * Declares a Flags enum with one bit, currentAddress, equal to one.
 */
namespace Mivoza.Pdf.NetStandard
{
	[System.Flags]
	enum PcitureInvoker
	{
		currentAddress = 1
	}
}
