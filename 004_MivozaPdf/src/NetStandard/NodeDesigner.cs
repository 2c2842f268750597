/*
 * Declares six sequential enum values, numbered zero through five.
 */
namespace Mivoza.Pdf.NetStandard
{
	enum NodeDesigner
	{
		currentAddress,
		nextLine,
		userDataSet,
		messageHeader,
		valuesInstance,
		syncObjectToken
	}
}
