/*
 * Plain holder of five int fields and three four-element arrays (one bool, two int), with no
 * behaviour.
 */
namespace Mivoza.Pdf.NetStandard
{
	class OutlineEventArgs
	{
		internal int nextLine;
		internal int valuesInstance;
		internal int syncObjectToken;
		internal int activeLock;
		internal int filterEnabled;
		internal bool[] currentAddress = new bool[4];
		internal int[] userDataSet = new int[4];
		internal int[] messageHeader = new int[4];

		public OutlineEventArgs()
		{
		}
	}
}
