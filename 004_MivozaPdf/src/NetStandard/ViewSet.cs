/*
 * Declares an enum starting at two, so messageHeader is five and zero names no member.
 */
namespace Mivoza.Pdf.NetStandard
{
	enum ViewSet
	{
		currentAddress = 2,
		nextLine,
		userDataSet,
		messageHeader
	}
}
