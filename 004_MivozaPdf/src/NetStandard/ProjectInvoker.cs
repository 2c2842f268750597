/*
 * Declares an enum whose members all have explicit, non-sequential values.
 */
namespace Mivoza.Pdf.NetStandard
{
	enum ProjectInvoker
	{
		currentAddress = 9,
		nextLine = 12,
		userDataSet = 4096,
		messageHeader = 256,
		valuesInstance = 257,
		syncObjectToken = 258,
		activeLock = 4097,
	}
}
