// Symbol sizes of the DataMatrix barcode; missing from the tree, written from its caller
// (PdfDataMatrixBarcode, whose size table a fixed size indexes: rows by columns).
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Size of a DataMatrix symbol.
	/// </summary>
	public enum DataMatrixBarcodeSize
	{
		/// <summary>10 by 10 modules.</summary>
		Size10x10 = 0,
		/// <summary>12 by 12 modules.</summary>
		Size12x12 = 1,
		/// <summary>14 by 14 modules.</summary>
		Size14x14 = 2,
		/// <summary>16 by 16 modules.</summary>
		Size16x16 = 3,
		/// <summary>18 by 18 modules.</summary>
		Size18x18 = 4,
		/// <summary>20 by 20 modules.</summary>
		Size20x20 = 5,
		/// <summary>22 by 22 modules.</summary>
		Size22x22 = 6,
		/// <summary>24 by 24 modules.</summary>
		Size24x24 = 7,
		/// <summary>26 by 26 modules.</summary>
		Size26x26 = 8,
		/// <summary>32 by 32 modules.</summary>
		Size32x32 = 9,
		/// <summary>36 by 36 modules.</summary>
		Size36x36 = 10,
		/// <summary>40 by 40 modules.</summary>
		Size40x40 = 11,
		/// <summary>44 by 44 modules.</summary>
		Size44x44 = 12,
		/// <summary>48 by 48 modules.</summary>
		Size48x48 = 13,
		/// <summary>52 by 52 modules.</summary>
		Size52x52 = 14,
		/// <summary>64 by 64 modules.</summary>
		Size64x64 = 15,
		/// <summary>72 by 72 modules.</summary>
		Size72x72 = 16,
		/// <summary>80 by 80 modules.</summary>
		Size80x80 = 17,
		/// <summary>88 by 88 modules.</summary>
		Size88x88 = 18,
		/// <summary>96 by 96 modules.</summary>
		Size96x96 = 19,
		/// <summary>104 by 104 modules.</summary>
		Size104x104 = 20,
		/// <summary>120 by 120 modules.</summary>
		Size120x120 = 21,
		/// <summary>132 by 132 modules.</summary>
		Size132x132 = 22,
		/// <summary>144 by 144 modules.</summary>
		Size144x144 = 23,
		/// <summary>8 by 18 modules.</summary>
		Size8x18 = 24,
		/// <summary>8 by 32 modules.</summary>
		Size8x32 = 25,
		/// <summary>12 by 26 modules.</summary>
		Size12x26 = 26,
		/// <summary>12 by 36 modules.</summary>
		Size12x36 = 27,
		/// <summary>16 by 36 modules.</summary>
		Size16x36 = 28,
		/// <summary>16 by 48 modules.</summary>
		Size16x48 = 29,

		/// <summary>The smallest size that holds the data.</summary>
		Auto = -1
	}
}
