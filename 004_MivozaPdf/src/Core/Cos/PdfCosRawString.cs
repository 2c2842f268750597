// A value written to the file exactly as given (placeholders that are filled in after saving,
// such as a signature's /ByteRange and /Contents). Missing from the tree; written from its
// callers.
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
	internal class PdfCosRawString : PdfCosObject
	{
		internal PdfCosRawString(string value)
		{
			_type = PdfCosObjectType.String;
			Value = value;
		}

		/// <summary>The text written.</summary>
		internal string Value { get; set; }

		public override string ToString()
		{
			return Value;
		}

		internal override void Save(MenuContext saveContext, long objectNumber)
		{
			saveContext.SelectReference.CheckActivator(Value);
		}

		internal override PdfCosObject ChangeMenu()
		{
			return new PdfCosRawString(Value);
		}
	}
}
