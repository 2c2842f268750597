namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents base class for 2D PDF barcodes.
	/// </summary>
	public abstract class Pdf2DBarcode : PdfBarcode
	{
		/// <summary>
		/// Binary data to be encoded as barcode.
		/// </summary>
		protected byte[] binaryData;

		public Pdf2DBarcode ()
		{
			data = null;
			this.xDimension = 0.864f;
			this.yDimension = 9;
		}

		/// <summary>
		/// Gets or sets binary data to be encoded as barcode. This property overrides the Text property.
		/// </summary>
		/// <value>The binary data.</value>
		public byte[] BinaryData {
			get {
				return binaryData;
			}
			set {
				binaryData = value;
			}
		}

		/// <summary>
		/// BinaryData, when set, wins over the text data. Text is converted to bytes through
		/// StoreSettings.
		/// </summary>
		protected byte[] GetData ()
		{
			if (binaryData != null)
				return binaryData;
			else if (data != null)
				return Mivoza.Pdf.NetStandard.StoreSettings.SaveStore.SplitProject (data);
			return null;
		}

		/// <summary>
		/// Any text is accepted at this level.
		/// </summary>
		protected internal override bool ValidateData (string rawData)
		{
			return true;
		}
	}
}
