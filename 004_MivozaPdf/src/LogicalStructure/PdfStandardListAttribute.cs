/*
 * Exposes list attributes of a structure element as typed properties that read and write entries
 * of the inherited CosDictionary. The constructor stamps PdfNames.List under the O key.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.LogicalStructure
{
	public class PdfStandardListAttribute : PdfStructureElementAttribute
	{
		public PdfStandardListAttribute()
		{
			CosDictionary[PdfNames.O] = PdfNames.List;
		}

		public PdfStandardListNumbering ListNumbering
		{
			get
			{
				// Hands the stored string and PdfStandardListNumbering.None to
				// OutlineResolver.IncreaseDrive to get the enum value.
				return OutlineResolver.IncreaseDrive<PdfStandardListNumbering>(CosDictionary.GetKeyValueAsString(PdfNames.ListNumbering, ""), PdfStandardListNumbering.None);
			}
			set
			{
				// Writes the enum member name as a PDF name, e.g. None becomes /None.
				CosDictionary[PdfNames.ListNumbering] = new PdfCosName("/" + value.ToString());
			}
		}

		public bool IsContinuedList
		{
			get
			{
				return CosDictionary.GetKeyValueAsBool(PdfNames.ContinuedList, false);
			}
			set
			{
				CosDictionary[PdfNames.ContinuedList] = new PdfCosBoolean(value);
			}
		}

		public string ContinuedFrom
		{
			get
			{
				return CosDictionary.GetKeyValueAsString(PdfNames.ContinuedFrom, null);
			}
			set
			{
				CosDictionary[PdfNames.ContinuedFrom] = value == null ? null : new PdfCosString(value);
			}
		}
	}
}
