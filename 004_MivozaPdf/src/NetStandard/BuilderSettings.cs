/*
 * Declares an enum counting up by one from -1, so nextLine is zero (the default value) and
 * filterEnabled is six.
 */
namespace Mivoza.Pdf.NetStandard
{
	enum BuilderSettings
	{
		currentAddress = -1,
		nextLine = currentAddress + 1,
		userDataSet = nextLine + 1,
		messageHeader = userDataSet + 1,
		valuesInstance = messageHeader + 1,
		syncObjectToken = valuesInstance + 1,
		activeLock = syncObjectToken + 1,
		filterEnabled = activeLock + 1
	}
}
