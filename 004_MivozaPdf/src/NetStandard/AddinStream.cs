/*
 * Holds three 17-entry arrays and one 256-entry array as plain state, with no behaviour of its
 * own.
 */
namespace Mivoza.Pdf.NetStandard
{
	class AddinStream
	{
		internal int[] currentAddress = new int[17];
		internal short[] nextLine = new short[17];
		internal short[] userDataSet = new short[17];
		internal int[] messageHeader = new int[256];

		public AddinStream()
		{
		}
	}
}
