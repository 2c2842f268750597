/*
 * Holds a flat record of internal fields with no methods or initializers. It has fifteen unsigned
 * 16-bit values, eleven unsigned 64-bit values, nine single bytes and one byte array.
 */
namespace Mivoza.Pdf.NetStandard
{
	#region .Net Core

	internal class PackageLayout
	{
		internal ushort currentAddress;

		internal ulong nextLine;

		/// <summary>
		/// This is the only reference-typed field, so it stays null until assigned, while every
		/// numeric field starts at zero.
		/// </summary>
		internal byte[] userDataSet;

		internal ushort messageHeader;

		internal ushort valuesInstance;

		internal ushort syncObjectToken;

		internal ushort activeLock;

		internal ushort filterEnabled;

		internal ushort wrapperAvailable;

		internal ushort lineLength;

		internal byte parentManager;

		internal byte variableAvailable;

		internal byte keywordsSet;

		internal ushort generatorCollection;

		internal byte previousWindow;

		internal ushort nameHandle;

		internal ushort keywordsHandle;

		internal byte containerID;

		internal ushort outputEnabled;

		internal ushort sessionList;

		internal byte generatorID;

		internal byte lineList;

		internal byte activeLine;

		internal byte nextTimer;

		internal ushort containerPosition;

		internal ulong valuesHeader;

		internal ulong handlerHeader;

		internal ulong rootPropStore;

		internal ulong wrapperCount;

		internal ushort managerCount;

		internal ulong containerHeader;

		internal ulong nextUrl;

		internal ulong dataToken;

		internal ulong captionLength;

		internal ulong nextColor;

		internal ulong nodeCollection;
	}

	#endregion
}
