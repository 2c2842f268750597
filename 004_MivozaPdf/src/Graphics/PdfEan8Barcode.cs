using System.Linq;
using System.Text;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents PDF EAN-8 Barcode instruction.
	/// </summary>
	public class PdfEan8Barcode : PdfEanBarcode
	{
		/// <summary>
		/// Initializes a new instance of the PdfEan8Barcode class.
		/// </summary>
		public PdfEan8Barcode()
		{
		}

		/// <summary>
		/// Initializes a new instance of the PdfEan8Barcode class with the specified barcode value.
		/// </summary>
		/// <param name="data">Barcode value.</param>
		public PdfEan8Barcode(string data) : base(data)
		{
		}

		/// <summary>
		/// Initializes instance variables.
		/// </summary>
		protected override void Initialize()
		{
			// The base setup runs first, and the EAN-8 values below replace its values.
			base.Initialize();

			separateCheckDigit = false;
			splitData = true;
			// Seven data digits are required, and the check digit makes eight, split into two
			// groups of four.
			requiredLength = new int[] { 7 };
			groupEncodeCount = 4;
			groupDisplayCount = 4;
		}

		/// <summary>
		/// Gets the first digit.
		/// </summary>
		/// <returns>Returns the first digit value.</returns>
		protected override string GetFirstDigit()
		{
			// An empty string is returned because EAN-8 has no leading digit outside the two
			// groups.
			return string.Empty;
		}

		/// <summary>
		/// Gets the value of the barcode data to be encoded.
		/// </summary>
		/// <param name="originalData">Original data to encode.</param>
		/// <returns>Returns the value of data to encode in the barcode.</returns>
		protected override string GetDataToEncode(string originalData)
		{
			StringBuilder buffer = new StringBuilder();

			// The input must have at least groupEncodeCount (four) characters, or the indexer
			// throws.
			for (int i = 0; i < groupEncodeCount; i++)
			{
				// Each digit in the left group is changed to a char with its numeric value, from 0
				// to 9, so that it can be told apart from the right group, which keeps its ASCII
				// digits. For example, "12345670" becomes the chars 1, 2, 3 and 4, then the middle
				// symbol, then "5670".
				int charValue = originalData[i] - '0';
				buffer.Append((char)charValue);
			}

			// The middle symbol always sits between the two groups.
			buffer.Append(middleSymbol);
			buffer.Append(originalData.Substring(groupEncodeCount));

			return buffer.ToString();
		}
	}
}
