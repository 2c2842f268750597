/*
 * Internal enumeration whose first thirty-one members take the implicit values 0 through 30; the
 * last member is assigned a value explicitly.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum PageList
	{
		handler,
		syncObjectLength,
		firstName,
		uriCollection,
		containerAvailable,
		nextAddress,
		uri,
		lastName,
		firstVersion,
		keywordsPosition,
		cancelLength,
		lastPath,
		lockLength,
		messageHeader,
		propStoreHeader,
		pathAvailable,
		address,
		lastData,
		messageMap,
		firstReason,
		nextTimer,
		nodeDisposed,
		variableHeader,
		generatorInitialized,
		dataEnabled,
		logLength,
		lastContainer,
		propStoreID,
		categoryMap,
		timerInitialized,
		lineDisposed,
		/// <summary>
		/// The value 21 is already held by nodeDisposed, so both names map to one value, and
		/// converting 21 back to a name can produce either one.
		/// </summary>
		parentLog = 21
	}
}
