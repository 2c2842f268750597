namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents the form fill options associated with a form fill operation.
	/// </summary>
	public class PdfFormFillOptions
	{
		/// <summary>
		/// Padding is on by default; set it to false to lay out multiline text box values without
		/// it.
		/// </summary>
		private bool isPaddingForMultilineTextBoxFields;

		/// <summary>
		/// Initializes a new instance of the PdfFormFillOptions.
		/// </summary>
		public PdfFormFillOptions()
		{
			isPaddingForMultilineTextBoxFields = true;
		}

		/// <summary>
		/// Gets or sets a value indicating if padding for multiline text box fields will be applied. Default value is true.
		/// </summary>
		public bool PaddingForMultilineTextBoxFields
		{
			get
			{
				return this.isPaddingForMultilineTextBoxFields;
			}
			set
			{
				this.isPaddingForMultilineTextBoxFields = value;
			}
		}
	}
}
