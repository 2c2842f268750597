/*
 * Holds integer constants; being const, each is inlined at compile time wherever it is used.
 * currentAddress and nextLine share the value fifteen.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal static class BitmapDesigner
	{
		internal const int currentAddress = 15;

		internal const int nextLine = 15;

		internal const int userDataSet = 0;

		internal const int messageHeader = 1;

		internal const int valuesInstance = 2;

		internal const int syncObjectToken = -2;

		internal const int activeLock = -3;

		internal const int filterEnabled = -5;

		internal const int wrapperAvailable = 16384;

		internal const int lineLength = 1024;
	}
}
