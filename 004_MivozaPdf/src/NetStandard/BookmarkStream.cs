/*
 * Declares a sequential enum running from zero to thirty, in which one name repeats a value.
 */
namespace Mivoza.Pdf.NetStandard
{
	enum BookmarkStream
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
		/// <summary>
		/// nextUrl is an alias of lineList, both twenty-one, so the following activeLine continues
		/// at twenty-two.
		/// </summary>
		nextUrl = lineList,

		activeLine,
		nextTimer,
		containerPosition,
		valuesHeader,
		handlerHeader,
		rootPropStore,
		wrapperCount,
		managerCount,
		containerHeader,
	}
}
