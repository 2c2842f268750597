/*
 * Holds short and int constants inside a struct with no fields, so only its const members are
 * used. Each is inlined into callers at compile time.
 */
namespace Mivoza.Pdf.NetStandard
{
	struct OutlineTree
	{
		/// <summary>
		/// The short constants can be passed where a short is expected without a cast, and they
		/// widen to int implicitly.
		/// </summary>
		internal const short currentAddress = -173;
		internal const short nextLine = -174;
		internal const short userDataSet = -156;
		internal const short messageHeader = -157;
		internal const short valuesInstance = -39;
		internal const short syncObjectToken = -110;
		/// <summary>
		/// activeLock is a short and filterEnabled an int, both two, so they convert differently
		/// despite equal values.
		/// </summary>
		internal const short activeLock = 2;
		internal const int filterEnabled = 2;
		internal const int wrapperAvailable = 1;
		internal const int lineLength = 38;
		/// <summary>
		/// parentManager, variableAvailable and containerID are int. 65535 exceeds short's maximum
		/// of 32767, so storing them in a short needs an explicit unchecked cast.
		/// </summary>
		internal const int parentManager = 65535;
		internal const int variableAvailable = 65535;
		internal const short keywordsSet = -169;
		internal const short generatorCollection = -168;
		internal const short previousWindow = -161;
		internal const short nameHandle = -160;
		internal const short keywordsHandle = -159;
		internal const int containerID = 65535;
		internal const short outputEnabled = -163;
		internal const short sessionList = -164;
		internal const short generatorID = 1;
		internal const short lineList = -162;
		/// <summary>
		/// activeLine, queryMap and captionAvailable are all zero, and several other names share
		/// one. A switch therefore cannot list two such names as separate case labels.
		/// </summary>
		internal const int activeLine = 0;
		internal const int nextTimer = 1;
		internal const int containerPosition = 2;
		internal const int valuesHeader = 8;
		internal const int handlerHeader = 1;
		internal const int rootPropStore = 4;
		internal const int wrapperCount = 2;
		internal const int managerCount = 16;
		internal const short containerHeader = -175;
		internal const short nextUrl = -177;
		internal const short dataToken = -109;
		internal const short captionLength = -111;
		internal const short nextColor = 6;
		internal const short nodeCollection = -112;
		internal const int activeSession = 31;
		internal const int parentAddress = 3;
		internal const int activeFilter = 7;
		internal const int idHeader = 5;
		internal const int queryMap = 0;
		internal const int fontSet = 1;
		internal const int nameDisposed = 2;
		internal const int captionAvailable = 0;
		internal const int managerToken = 7;
		internal const short lastAddress = -171;
	}
}
