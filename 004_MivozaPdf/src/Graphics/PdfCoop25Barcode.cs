using Mivoza.Pdf.NetStandard;
using Mivoza.Pdf.Primitives;
using Mivoza.Pdf.Resources;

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
			parentGenerator['0'] = new RegistryService('0', 0, new byte[] { 2, 2, 1, 1, 1 });
			parentGenerator['1'] = new RegistryService('1', 1, new byte[] { 1, 1, 1, 2, 2 });
			parentGenerator['2'] = new RegistryService('2', 2, new byte[] { 1, 1, 2, 1, 2 });
			parentGenerator['3'] = new RegistryService('3', 3, new byte[] { 1, 1, 2, 2, 1 });
			parentGenerator['4'] = new RegistryService('4', 4, new byte[] { 1, 2, 1, 1, 2 });
			parentGenerator['5'] = new RegistryService('5', 5, new byte[] { 1, 2, 1, 2, 1 });
			parentGenerator['6'] = new RegistryService('6', 6, new byte[] { 1, 2, 2, 1, 1 });
			parentGenerator['7'] = new RegistryService('7', 7, new byte[] { 2, 1, 1, 1, 2 });
			parentGenerator['8'] = new RegistryService('8', 8, new byte[] { 2, 1, 1, 2, 1 });
			parentGenerator['9'] = new RegistryService('9', 9, new byte[] { 2, 1, 2, 1, 1 });
			// The start and stop symbols have three elements each and a value of 0. They are added
			// only to draw the frame and do not stand for data.
			parentGenerator['þ'] = new RegistryService('þ', 0, new byte[] { 2, 1, 2 });
			parentGenerator['ÿ'] = new RegistryService('ÿ', 0, new byte[] { 1, 2, 2 });
		}
	}
}
