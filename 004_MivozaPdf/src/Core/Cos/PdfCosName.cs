// COS name object; missing from the tree, written from its callers.
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
	/// <summary>
	/// Represents a PDF name. The value includes the leading "/".
	/// </summary>
	public class PdfCosName : PdfCosObject
	{
		private string _value;

		/// <summary>
		/// Initializes a new name.
		/// </summary>
		public PdfCosName(string value)
		{
			_type = PdfCosObjectType.Name;
			_value = value;
		}

		/// <summary>
		/// Gets the name, with its leading "/".
		/// </summary>
		public string Value
		{
			get { return _value; }
		}

		public override bool Equals(object obj)
		{
			PdfCosName name = obj as PdfCosName;
			return name != null && name._value == _value;
		}

		public override int GetHashCode()
		{
			return _value == null ? 0 : _value.GetHashCode();
		}

		public override string ToString()
		{
			return _value;
		}

		internal override void Save(MenuContext saveContext, long objectNumber)
		{
			saveContext.SelectReference.CheckActivator(OutlineResolver.SearchBuilder(_value, true));
		}

		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			return Equals(objectToMatch);
		}

		internal override PdfCosObject ChangeMenu()
		{
			return this;
		}
	}
}
