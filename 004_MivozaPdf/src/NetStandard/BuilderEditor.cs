/*
 * Declares six sequential enum values, numbered zero through five.
 */
namespace Mivoza.Pdf.NetStandard
{
	enum BuilderEditor
	{
		currentAddress,
		nextLine,
		userDataSet,
		messageHeader,
		valuesInstance,
		syncObjectToken
	}
}
