/*
 * Plain holder of five int fields, with no behaviour of its own.
 */
namespace Mivoza.Pdf.NetStandard
{
	class ProcessEventArgs
	{
		internal int currentAddress;
		internal int nextLine;
		internal int userDataSet;
		internal int messageHeader;
		internal int valuesInstance;

		public ProcessEventArgs()
		{
		}
	}
}
