/*
 * Declares an enum where four pairs of names share a value, such as currentAddress and nextLine at
 * zero, and keywordsSet and generatorCollection at nine.
 */
namespace Mivoza.Pdf.NetStandard
{
	enum StreamAttribute
	{
		currentAddress,
		nextLine = currentAddress,
		userDataSet,
		messageHeader = userDataSet,
		valuesInstance,
		syncObjectToken,
		activeLock,
		filterEnabled,
		wrapperAvailable,
		lineLength = wrapperAvailable,
		parentManager,
		variableAvailable,
		keywordsSet,
		generatorCollection = keywordsSet
	}
}
