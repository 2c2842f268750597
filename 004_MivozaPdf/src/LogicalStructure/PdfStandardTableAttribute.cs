/*
 * Exposes table attributes of a structure element as typed properties over the inherited
 * CosDictionary. The constructor stamps PdfNames.Table under the O key and links a fresh header
 * collection into it.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.LogicalStructure
{
	public class PdfStandardTableAttribute : PdfStructureElementAttribute
	{
		private PdfStringCollection headers;

		public PdfStandardTableAttribute()
		{
			CosDictionary[PdfNames.O] = PdfNames.Table;
			headers = new PdfStringCollection();
			// Headers is stored from construction on. The Headers property returns this same
			// instance and has no setter.
			CosDictionary[PdfNames.Headers] = headers.CheckActivator;
		}

		public int RowSpan
		{
			get
			{
				return CosDictionary.AttachControl(PdfNames.RowSpan, 0);
			}
			set
			{
				// Zero or a negative span assigns null; e.g. 2 writes the number 2. ColSpan
				// follows the same rule.
				CosDictionary[PdfNames.RowSpan] = (value <= 0) ? null : new PdfCosNumber(value);
			}
		}

		public int ColSpan
		{
			get
			{
				return CosDictionary.AttachControl(PdfNames.ColSpan, 0);
			}
			set
			{
				CosDictionary[PdfNames.ColSpan] = (value <= 0) ? null : new PdfCosNumber(value);
			}
		}

		public PdfStringCollection Headers
		{
			get
			{
				return headers;
			}
		}

		public PdfStandardTableScope Scope
		{
			get
			{
				return OutlineResolver.IncreaseDrive<PdfStandardTableScope>(CosDictionary.GetKeyValueAsString(PdfNames.Scope, ""), PdfStandardTableScope.Both);
			}
			set
			{
				CosDictionary[PdfNames.Scope] = new PdfCosName("/" + value.ToString());
			}
		}

		public string Short
		{
			get
			{
				return CosDictionary.GetKeyValueAsString(PdfNames.Short, "");
			}
			set
			{
				CosDictionary[PdfNames.Short] = (value == null) ? null : new PdfCosString(value);
			}
		}
	}
}
