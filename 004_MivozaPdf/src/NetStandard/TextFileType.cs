/*
 * Declares three sequential enum values: zero, one and two.
 */
namespace Mivoza.Pdf.NetStandard
{
	enum TextFileType
	{
		currentAddress,
		nextLine,
		userDataSet
	}
}
