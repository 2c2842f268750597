/*
 * A struct that holds only integer constants and no instance state. Most members are large
 * positive values that fit within the Int32 range. A few are small values such as 0, 1, 7, 16, 17
 * and 256.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal struct ProcessConverter
	{
		internal const int handler = 1651532643;
		internal const int syncObjectLength = 1919251299;
		internal const int firstName = 1667523942;
		internal const int uriCollection = 1668246642;
		internal const int containerAvailable = 1668112752;
		internal const int nextAddress = 1785737827;
		/// <summary>
		/// The value 0 is shared with cancelLength and address.
		/// </summary>
		internal const int uri = 0;
		internal const int lastName = 17;
		internal const int firstVersion = 16;
		/// <summary>
		/// The value 1 is shared with lastData.
		/// </summary>
		internal const int keywordsPosition = 1;
		internal const int cancelLength = 0;
		/// <summary>
		/// This is syncObjectLength plus one: 1919251299 + 1 = 1919251300.
		/// </summary>
		internal const int lastPath = 1919251300;
		internal const int lockLength = 1718909296;
		internal const int messageHeader = 1785737760;
		internal const int propStoreHeader = 1768449138;
		internal const int pathAvailable = 7;
		internal const int address = 0;
		internal const int lastData = 1;
		internal const int messageMap = 256;
		internal const int firstReason = 1685074537;
		internal const int nextTimer = 1785737832;
		internal const int nodeDisposed = 1783636000;
		internal const int variableHeader = 1885564018;
		internal const int generatorInitialized = 1920099697;
		internal const int dataEnabled = 1919251232;
		internal const int logLength = 1970433056;
		internal const int lastContainer = 1970628964;
		internal const int propStoreID = 1969843814;
		internal const int categoryMap = 1969451892;
		internal const int timerInitialized = 2020437024;
	}
}
