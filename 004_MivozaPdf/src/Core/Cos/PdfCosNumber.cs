// COS number object; missing from the tree, written from its callers.
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
	/// <summary>
	/// Represents a PDF number (integer or real).
	/// </summary>
	public class PdfCosNumber : PdfCosObject
	{
		private double _value;

		/// <summary>
		/// Initializes a new number with value 0.
		/// </summary>
		public PdfCosNumber()
		{
			_type = PdfCosObjectType.Number;
		}

		/// <summary>
		/// Initializes a new number.
		/// </summary>
		public PdfCosNumber(double value) : this()
		{
			_value = value;
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		public double Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public override string ToString()
		{
			return StreamSite.FormatNumber(_value);
		}

		internal override void Save(MenuContext saveContext, long objectNumber)
		{
			saveContext.SelectReference.CheckActivator(StreamSite.FormatNumber(_value));
		}

		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			PdfCosNumber number = objectToMatch as PdfCosNumber;
			return number != null && number._value == _value;
		}

		internal override PdfCosObject ChangeMenu()
		{
			return new PdfCosNumber(_value);
		}
	}
}
