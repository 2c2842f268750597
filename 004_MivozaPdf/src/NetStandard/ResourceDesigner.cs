/*
 * A Flags enum numbered zero to six, so nextLine | userDataSet equals messageHeader (1 | 2 = 3).
 */
namespace Mivoza.Pdf.NetStandard
{
	[System.Flags]
	enum ResourceDesigner
	{
		currentAddress,
		nextLine,
		userDataSet,
		messageHeader,
		valuesInstance,
		syncObjectToken,
		activeLock
	}
}
