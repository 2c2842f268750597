/*
 * Fixed record of one symbol size: width and height, region size, data and error codeword counts,
 * and block count and length, read through getters, some of them derived.
 */
namespace Mivoza.Pdf.NetStandard
{
	class AssemblyType
	{
		int width;
		int height;
		int regionHeight;
		int dataLength;
		int regionWidth;
		int errorLength;
		int blockCount;
		int blockLength;
		/// <summary>
		/// regionHeight comes before regionWidth in the parameter list.
		/// </summary>
		internal AssemblyType (int width, int height, int regionHeight, int regionWidth, int dataLength, int errorLength, int blockCount, int blockLength)
		{
			this.width = width;
			this.height = height;
			this.regionHeight = regionHeight;
			this.dataLength = dataLength;
			this.regionWidth = regionWidth;
			this.errorLength = errorLength;
			this.blockCount = blockCount;
			this.blockLength = blockLength;
		}

		internal int IncreaseDrive {
			get {
				return width;
			}
		}

		internal int SelectReference {
			get {
				return height;
			}
		}

		/// <summary>
		/// Integer arithmetic: width 48 with regionWidth 12 gives (48 - 24) / 12 = 2, and
		/// SelectMenuItem then gives 2 * 12 = 24; the height-based pair works the same way.
		/// </summary>
		internal int SplitPackage {
			get {
				return (width - 2 * regionWidth) / regionWidth;
			}
		}

		internal int SplitProject {
			get {
				return (height - 2 * regionHeight) / regionHeight;
			}
		}

		internal int IncreasePath {
			get {
				return regionHeight;
			}
		}

		internal int ShowReference {
			get {
				return regionWidth;
			}
		}

		internal int SelectMenuItem {
			get {
				return (SplitPackage * regionWidth);
			}
		}

		internal int CopyResource {
			get {
				return (SplitProject * regionHeight);
			}
		}

		internal int SaveStore {
			get {
				return dataLength;
			}
		}

		internal int DetachDockingPane {
			get {
				return errorLength;
			}
		}

		internal int BatchBuildEmulator {
			get {
				return blockCount;
			}
		}

		internal int ShowBitmap {
			get {
				return blockLength;
			}
		}
	}
}
