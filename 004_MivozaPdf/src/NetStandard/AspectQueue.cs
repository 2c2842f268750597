/*
 * Declares an enum of twenty-four members with default sequential values, from currentAddress at
 * zero to nextTimer at twenty-three.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum AspectQueue
	{
		currentAddress,
		nextLine,
		userDataSet,
		messageHeader,
		valuesInstance,
		syncObjectToken,
		activeLock,
		filterEnabled,
		wrapperAvailable,
		lineLength,
		parentManager,
		variableAvailable,
		keywordsSet,
		generatorCollection,
		previousWindow,
		nameHandle,
		keywordsHandle,
		containerID,
		outputEnabled,
		sessionList,
		generatorID,
		lineList,
		activeLine,
		nextTimer
	}
}
