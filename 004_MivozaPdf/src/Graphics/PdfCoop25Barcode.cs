using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents PDF COOP 2 of 5 Barcode instruction.
	/// </summary>
	public class PdfCoop25Barcode : PdfCode25Barcode
	{
		/// <summary>
		/// Initializes a new instance of the PdfCoop25Barcode class.
		/// </summary>
		public PdfCoop25Barcode()
		{
		}

		/// <summary>
		/// Initializes a new instance of the PdfCoop25Barcode class with the specified default barcode value.
		/// </summary>
		/// <param name="data">Barcode value.</param>
		public PdfCoop25Barcode(string data) : base(data)
		{
		}

		/// <summary>
		/// Initializes instance variables.
		/// </summary>
		protected override void Initialize()
		{
			// base.Initialize is not called, so this method sets every field the encoder uses
			// itself.
			startSymbol = 'þ';
			stopSymbol = 'ÿ';
			allowedSymbols = "0123456789";
			// Each pattern uses width 1 for narrow and 2 for wide, and this ratio draws a wide
			// element at twice the narrow width.
			wideToNarrowRatio = 2d;

			// Every digit has five elements, exactly two of them wide. The second argument is the
			// digit's numeric value.
			symbolDescriptors['0'] = new BarcodeSymbolDescriptor('0', 0, new byte[] { 2, 2, 1, 1, 1 });
			symbolDescriptors['1'] = new BarcodeSymbolDescriptor('1', 1, new byte[] { 1, 1, 1, 2, 2 });
			symbolDescriptors['2'] = new BarcodeSymbolDescriptor('2', 2, new byte[] { 1, 1, 2, 1, 2 });
			symbolDescriptors['3'] = new BarcodeSymbolDescriptor('3', 3, new byte[] { 1, 1, 2, 2, 1 });
			symbolDescriptors['4'] = new BarcodeSymbolDescriptor('4', 4, new byte[] { 1, 2, 1, 1, 2 });
			symbolDescriptors['5'] = new BarcodeSymbolDescriptor('5', 5, new byte[] { 1, 2, 1, 2, 1 });
			symbolDescriptors['6'] = new BarcodeSymbolDescriptor('6', 6, new byte[] { 1, 2, 2, 1, 1 });
			symbolDescriptors['7'] = new BarcodeSymbolDescriptor('7', 7, new byte[] { 2, 1, 1, 1, 2 });
			symbolDescriptors['8'] = new BarcodeSymbolDescriptor('8', 8, new byte[] { 2, 1, 1, 2, 1 });
			symbolDescriptors['9'] = new BarcodeSymbolDescriptor('9', 9, new byte[] { 2, 1, 2, 1, 1 });
			// The start and stop symbols have three elements each and a value of 0. They are added
			// only to draw the frame and do not stand for data.
			symbolDescriptors['þ'] = new BarcodeSymbolDescriptor('þ', 0, new byte[] { 2, 1, 2 });
			symbolDescriptors['ÿ'] = new BarcodeSymbolDescriptor('ÿ', 0, new byte[] { 1, 2, 2 });
		}
	}
}
