/*
 * Declares five sequential enum values, numbered zero through four.
 */
namespace Mivoza.Pdf.NetStandard
{
	enum TreeNodeSet
	{
		currentAddress,
		nextLine,
		userDataSet,
		messageHeader,
		valuesInstance
	}
}
