/*
 * Declares four sequential enum values, numbered zero through three.
 */
namespace Mivoza.Pdf.NetStandard
{
	enum ViewProvider
	{
		currentAddress,
		nextLine,
		userDataSet,
		messageHeader
	}
}
