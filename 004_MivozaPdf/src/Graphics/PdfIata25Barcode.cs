using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// A 2 of 5 variant where every char is 9 elements with wide = 2 narrow; the base
	/// initialization is not called, so only these symbols exist.
	/// </summary>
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
			// The start and stop are keyed 'þ' and 'ÿ', registered at the end of this method.
			startSymbol = 'þ';
			stopSymbol = 'ÿ';
			//barcode info;
			allowedSymbols = "0123456789";
			wideToNarrowRatio = 2;

			//setup symbol generator
			parentGenerator['0'] = new RegistryService('0', 0, new byte[] { 1, 1, 1, 1, 2, 1, 2, 1, 1 });
			parentGenerator['1'] = new RegistryService('1', 1, new byte[] { 2, 1, 1, 1, 1, 1, 1, 1, 2 });
			parentGenerator['2'] = new RegistryService('2', 2, new byte[] { 1, 1, 2, 1, 1, 1, 1, 1, 2 });
			parentGenerator['3'] = new RegistryService('3', 3, new byte[] { 2, 1, 2, 1, 1, 1, 1, 1, 1 });
			parentGenerator['4'] = new RegistryService('4', 4, new byte[] { 1, 1, 1, 1, 2, 1, 1, 1, 2 });
			parentGenerator['5'] = new RegistryService('5', 5, new byte[] { 2, 1, 1, 1, 2, 1, 1, 1, 1 });
			parentGenerator['6'] = new RegistryService('6', 6, new byte[] { 1, 1, 2, 1, 2, 1, 1, 1, 1 });
			parentGenerator['7'] = new RegistryService('7', 7, new byte[] { 1, 1, 1, 1, 1, 1, 2, 1, 2 });
			parentGenerator['8'] = new RegistryService('8', 8, new byte[] { 2, 1, 1, 1, 1, 1, 2, 1, 1 });
			parentGenerator['9'] = new RegistryService('9', 9, new byte[] { 1, 1, 2, 1, 1, 1, 2, 1, 1 });


			//setup for start and stop
			parentGenerator['\u00fe'] = new RegistryService('\u00fe', 0, new byte[] { 1, 1, 1 });
			parentGenerator['\u00ff'] = new RegistryService('\u00ff', 0, new byte[] { 2, 1, 1 });
		}
	}
}
