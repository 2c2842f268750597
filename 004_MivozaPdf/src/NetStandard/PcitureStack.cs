/*
 * A struct that holds only compile-time constants, so it carries no instance state. The Int16
 * members are mostly negative codes, and the Int32 members are small counts and limits. Several
 * values are written as expressions, which are folded at compile time, and the constant value is
 * embedded at each place it is used.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
	internal struct PcitureStack
	{
		internal const Int16 handler = -173;
		internal const Int16 syncObjectLength = -174;
		internal const Int16 firstName = -156;
		internal const Int16 uriCollection = -157;
		internal const Int16 containerAvailable = -39;
		internal const Int16 nextAddress = -110;
		/// <summary>
		/// ~1 is -2, so -~1 evaluates to 2.
		/// </summary>
		internal const Int16 uri = -~1;
		internal const Int32 lastName = 1 + 1;
		/// <summary>
		/// ~0 is -1, so -~0 evaluates to 1.
		/// </summary>
		internal const Int32 firstVersion = -~0;
		internal const Int32 keywordsPosition = 38;
		internal const Int32 cancelLength = 65535;
		/// <summary>
		/// 64 * 1024 - 1 is 65535, the same value as cancelLength and lastData.
		/// </summary>
		internal const Int32 lastPath = 64 * 1024 - 1;
		internal const Int16 lockLength = -169;
		internal const Int16 messageHeader = -168;
		internal const Int16 propStoreHeader = -161;
		/// <summary>
		/// Derived from propStoreHeader: -161 + 1 = -160. The address member below adds one more
		/// and comes to -159.
		/// </summary>
		internal const Int16 pathAvailable = propStoreHeader + 1;
		internal const Int16 address = pathAvailable + 1;
		internal const Int32 lastData = 0x10000 - 1;
		internal const Int16 messageMap = -163;
		internal const Int16 firstReason = -164;
		internal const Int16 nextTimer = 106 - 105;
		internal const Int16 nodeDisposed = -162;
		internal const Int32 variableHeader = 0;
		internal const Int32 generatorInitialized = 2 - 1;
		internal const Int32 dataEnabled = 3 - 1;
		/// <summary>
		/// 0x4 &lt;&lt; 1 is 8; the short cast leaves the value unchanged.
		/// </summary>
		internal const Int32 logLength = (short)(0x4 << 1);
		/// <summary>
		/// 0x2 &gt;&gt; 1 is 1, the same value as firstVersion, nextTimer and filterCollection.
		/// </summary>
		internal const Int32 lastContainer = 0x2 >> 1;
		internal const Int32 propStoreID = 5 - 1;
		internal const Int32 categoryMap = 3 - 1;
		internal const Int32 timerInitialized = 16;
		internal const Int16 lineDisposed = -175;
		internal const Int16 parentLog = -177;
		internal const Int16 idLength = -109;
		internal const Int16 optionsHeader = -111;
		internal const Int16 fontPosition = 9 - 3;
		internal const Int16 sessionCache = -112;
		internal const Int32 previousWrapper = 31;
		internal const Int32 handlerID = 4 - 1;
		internal const Int32 filterID = 8 - 1;
		internal const Int32 parentGenerator = 5;
		internal const Int32 nameList = 2 - 2;
		internal const Int32 filterCollection = 1;
		internal const Int32 filterInstance = 2;
		internal const Int32 parentSyncObject = 0;
		internal const Int32 versionToken = 7;
		internal const Int16 fontInitialized = -171;
	}
}
