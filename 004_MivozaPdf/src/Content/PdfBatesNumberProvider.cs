namespace Mivoza.Pdf.Content
{
	using System.Globalization;

	/// <summary>
	/// Represents a Bates numbering provider.
	/// </summary>
	public class PdfBatesNumberProvider
	{
		private int startNumber;
		private int numberOfDigits;
		private string prefix;
		private string suffix;

		/// <summary>
		/// Creates an instance of object with default settings.
		/// </summary>
		public PdfBatesNumberProvider()
		{
			// Defaults give "000001" for the first number when no prefix or suffix is set.
			startNumber = 1;
			numberOfDigits = 6;
			prefix = "";
			suffix = "";
		}

		/// <summary>
		/// Gets or sets the Bates start number. Start number is used by the processor when locating content to
		/// produce Bates output.
		/// </summary>
		/// <value>
		/// The start number.
		/// </value>
		public int StartNumber
		{
			get { return startNumber; }
			set { startNumber = value; }
		}

		/// <summary>
		/// Gets or sets the number of digits to output.
		/// </summary>
		/// <value>
		/// The number of digits.
		/// </value>
		public int NumberOfDigits
		{
			get { return numberOfDigits; }
			set { numberOfDigits = value; }
		}

		/// <summary>
		/// Gets or sets the Bates prefix. If Bates number is found NumberOfDigits wide, matched number will be
		/// replaced with the Prefix + Bates number + Suffix.
		/// </summary>
		/// <value>
		/// The Bates number prefix.
		/// </value>
		public string Prefix
		{
			get { return prefix; }
			set
			{
				// Null is stored as an empty string so that SplitMenu and SearchBuilder never see
				// a null prefix.
				prefix = value ?? "";
			}
		}

		/// <summary>
		/// Gets or sets the Bates suffix. If Bates number is found NumberOfDigits wide, matched number will be
		/// replaced with the Prefix + Bates number + Suffix.
		/// </summary>
		/// <value>
		/// The Bates number suffix.
		/// </value>
		public string Suffix
		{
			get { return suffix; }
			set
			{
				// Null is stored as an empty string for the same reason as Prefix.
				suffix = value ?? "";
			}
		}

		/// <summary>
		/// Builds the Bates settings description.
		/// </summary>
		/// <returns>A Bates element holding the start number, number of digits, prefix and suffix.</returns>
		internal string SearchBuilder()
		{
			// Prefix and suffix are inserted verbatim, so a quote or angle bracket in them
			// produces a malformed element.
			return string.Format(CultureInfo.InvariantCulture, "<Bates start=\"{0}\" ndigits=\"{1}\" prefix=\"{2}\" suffix=\"{3}\"/>", startNumber, numberOfDigits, prefix, suffix);
		}

		/// <summary>
		/// Builds the Bates string.
		/// </summary>
		/// <param name="numberOffset">Offset for the number. This allows displaying next sequential Bates number without modifying the StartNumber.</param>
		/// <returns>The full Bates number string, including padding, prefix and suffix.</returns>
		internal string SplitMenu(int numberOffset)
		{
			// Padding only widens: with start 1, offset 41 and 6 digits this gives "000042", but a
			// value longer than NumberOfDigits is never truncated. A negative sum keeps its minus
			// sign ahead of the zeros, e.g. "0000-5".
			string result = string.Format(CultureInfo.InvariantCulture, "{0}", this.startNumber + numberOffset).PadLeft(numberOfDigits, '0');
			return prefix + result + suffix;
		}
	}
}
