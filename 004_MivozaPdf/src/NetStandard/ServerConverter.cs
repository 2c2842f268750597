/*
 * Declares four sequential enum values, numbered zero through three.
 */
namespace Mivoza.Pdf.NetStandard
{
	enum ServerConverter
	{
		currentAddress,
		nextLine,
		userDataSet,
		messageHeader
	}
}
