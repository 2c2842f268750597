/*
 * A 2-of-5 variant for digits only, set up with 'þ' and 'ÿ' as start and stop keys and a
 * wide-to-narrow ratio of 2. Initialize here does not call base.Initialize, so only the settings
 * made here are applied by this method.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	public class PdfIata25Barcode : PdfCode25Barcode
	{

		public PdfIata25Barcode() { }

		/// <summary>
		/// Creates and initializes an instance of PdfIata25Barcode class.
		/// </summary>
		/// <param name="data"></param>
		public PdfIata25Barcode(string data) : base(data) { }


		protected override void Initialize()
		{
			startSymbol = 'þ';
			stopSymbol = 'ÿ';
			//barcode info;
			allowedSymbols = "0123456789";
			wideToNarrowRatio = 2;

			//setup symbol generator
			symbolDescriptors['0'] = new BarcodeSymbolDescriptor('0', 0, new byte[] { 1, 1, 1, 1, 2, 1, 2, 1, 1 });
			symbolDescriptors['1'] = new BarcodeSymbolDescriptor('1', 1, new byte[] { 2, 1, 1, 1, 1, 1, 1, 1, 2 });
			symbolDescriptors['2'] = new BarcodeSymbolDescriptor('2', 2, new byte[] { 1, 1, 2, 1, 1, 1, 1, 1, 2 });
			symbolDescriptors['3'] = new BarcodeSymbolDescriptor('3', 3, new byte[] { 2, 1, 2, 1, 1, 1, 1, 1, 1 });
			symbolDescriptors['4'] = new BarcodeSymbolDescriptor('4', 4, new byte[] { 1, 1, 1, 1, 2, 1, 1, 1, 2 });
			symbolDescriptors['5'] = new BarcodeSymbolDescriptor('5', 5, new byte[] { 2, 1, 1, 1, 2, 1, 1, 1, 1 });
			symbolDescriptors['6'] = new BarcodeSymbolDescriptor('6', 6, new byte[] { 1, 1, 2, 1, 2, 1, 1, 1, 1 });
			symbolDescriptors['7'] = new BarcodeSymbolDescriptor('7', 7, new byte[] { 1, 1, 1, 1, 1, 1, 2, 1, 2 });
			symbolDescriptors['8'] = new BarcodeSymbolDescriptor('8', 8, new byte[] { 2, 1, 1, 1, 1, 1, 2, 1, 1 });
			symbolDescriptors['9'] = new BarcodeSymbolDescriptor('9', 9, new byte[] { 1, 1, 2, 1, 1, 1, 2, 1, 1 });


			//setup for start and stop
			symbolDescriptors['\u00fe'] = new BarcodeSymbolDescriptor('\u00fe', 0, new byte[] { 1, 1, 1 });
			symbolDescriptors['\u00ff'] = new BarcodeSymbolDescriptor('\u00ff', 0, new byte[] { 2, 1, 1 });
		}
	}
}
