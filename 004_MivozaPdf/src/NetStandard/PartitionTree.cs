/*
 * Declares values zero through six, then filterEnabled at eight.
 */
namespace Mivoza.Pdf.NetStandard
{
	enum PartitionTree
	{
		currentAddress,
		nextLine,
		userDataSet,
		messageHeader,
		valuesInstance,
		syncObjectToken,
		activeLock,
		filterEnabled = 8
	}
}
