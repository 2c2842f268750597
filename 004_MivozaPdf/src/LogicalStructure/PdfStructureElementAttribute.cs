/*
 * Base class for structure element attributes: holds one dictionary, either a fresh
 * PdfCosDictionaryContainer or an existing one passed to the internal constructor.
 */
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.LogicalStructure
{
	public class PdfStructureElementAttribute
	{
		private PdfCosDictionary dictionary;

		public PdfStructureElementAttribute()
		{
			dictionary = new PdfCosDictionaryContainer();
		}

		internal PdfStructureElementAttribute(PdfCosDictionary dictionary)
		{
			this.dictionary = dictionary;
		}

		public PdfCosDictionary CosDictionary
		{
			get
			{
				return dictionary;
			}
		}
	}
}
