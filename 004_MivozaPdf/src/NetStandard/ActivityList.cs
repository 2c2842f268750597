/*
 * Declares five sequential enum values, numbered zero through four.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum ActivityList
	{
		currentAddress,
		nextLine,
		userDataSet,
		messageHeader,
		valuesInstance
	}
}
