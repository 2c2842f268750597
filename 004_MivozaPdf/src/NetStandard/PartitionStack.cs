/*
 * Declares an enum numbered zero to six, then jumping to explicit values from twelve up to
 * twenty-four.
 */
namespace Mivoza.Pdf.NetStandard
{
	enum PartitionStack
	{
		currentAddress,
		nextLine,
		userDataSet,
		messageHeader,
		valuesInstance,
		syncObjectToken,
		activeLock,
		filterEnabled = 12,
		wrapperAvailable = 16,
		lineLength = 17,
		parentManager = 19,
		variableAvailable = 22,
		keywordsSet = 23,
		generatorCollection = 24,
	}
}
