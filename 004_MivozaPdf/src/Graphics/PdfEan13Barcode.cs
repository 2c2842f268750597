
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents PDF EAN-13 Barcode instruction.
	/// </summary>
	public class PdfEan13Barcode : PdfEanBarcode
	{
		/// <summary>
		/// Initializes a new instance of the PdfEan13Barcode class.
		/// </summary>
		public PdfEan13Barcode()
		{
		}

		/// <summary>
		/// Initializes a new instance of the PdfEan13Barcode class with the specified barcode value.
		/// </summary>
		/// <param name="data">Barcode value.</param>
		public PdfEan13Barcode(string data) : base(data)
		{
		}

		/// <summary>
		/// Initializes instance variables.
		/// </summary>
		protected override void Initialize()
		{
			// The base setup runs first, and the EAN-13 values below replace its values.
			base.Initialize();

			separateCheckDigit = false;
			splitData = true;
			// Twelve data digits are required, with the thirteenth being the check digit that is
			// not kept separate.
			requiredLength = new int[] { 12 };
			// The symbols are encoded and displayed in two groups of six.
			groupEncodeCount = 6;
			groupDisplayCount = 6;
		}
	}
}
