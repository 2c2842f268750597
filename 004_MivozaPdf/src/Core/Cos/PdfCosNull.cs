// COS null object; missing from the tree, written from its callers.
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
	/// <summary>
	/// Represents the PDF null object.
	/// </summary>
	public class PdfCosNull : PdfCosObject
	{
		private static readonly PdfCosNull instance = new PdfCosNull();

		/// <summary>
		/// Initializes a new null object.
		/// </summary>
		public PdfCosNull()
		{
			_type = PdfCosObjectType.Null;
		}

		/// <summary>
		/// Gets the shared null object.
		/// </summary>
		public static PdfCosNull Instance
		{
			get { return instance; }
		}

		public override string ToString()
		{
			return "null";
		}

		internal override void Save(MenuContext saveContext, long objectNumber)
		{
			saveContext.SelectReference.CheckActivator("null");
		}

		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			return objectToMatch is PdfCosNull;
		}
	}
}
