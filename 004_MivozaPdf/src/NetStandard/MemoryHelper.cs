/*
 * Internal enumeration with twenty-four members, given the implicit values 0 through 23 in
 * declaration order, so inserting or moving a member shifts the value of every member after it.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum MemoryHelper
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
		generatorInitialized
	}
}
