/*
 * Holds a flat record of internal fields with no methods: five unsigned 16-bit values, one byte
 * array and seven signed 16-bit values.
 */
namespace Mivoza.Pdf.NetStandard
{
	#region .Net Core

	internal class ConnectionContext
	{
		internal ushort currentAddress;

		internal byte[] nextLine;

		internal ushort userDataSet;

		internal ushort messageHeader;

		internal ushort valuesInstance;

		internal ushort syncObjectToken;

		internal short activeLock;

		internal short filterEnabled;

		internal short wrapperAvailable;

		internal short lineLength;

		internal short parentManager;

		internal short variableAvailable;

		internal short keywordsSet;
	}

	#endregion
}
