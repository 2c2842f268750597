// A file embedded in the document (an entry of the /Names /EmbeddedFiles name tree); missing from
// the tree, written from its callers.
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
	/// <summary>
	/// A file attached to the document.
	/// </summary>
	public class PdfDocumentFileAttachment
	{
		/// <summary>
		/// An attachment of the given file name and content.
		/// </summary>
		public PdfDocumentFileAttachment(string fileName, byte[] content)
		{
			FileName = new PdfCosString(fileName);
			CosDictionary = new PdfCosDictionaryContainer();
			CosDictionary[PdfNames.Type] = PdfNames.Filespec;
			CosDictionary[PdfNames.F] = FileName;
			PdfCosStream file = new PdfCosStream();
			file[PdfNames.Type] = PdfNames.GetMatchingName("/EmbeddedFile");
			file.Stream = content;
			PdfCosDictionary embedded = new PdfCosDictionary();
			embedded[PdfNames.F] = file;
			CosDictionary[PdfNames.EF] = embedded;
		}

		internal PdfDocumentFileAttachment(PdfCosString fileName, PdfCosDictionary fileSpecification)
		{
			FileName = fileName;
			CosDictionary = fileSpecification;
		}

		/// <summary>
		/// The name the file is listed under.
		/// </summary>
		internal PdfCosString FileName { get; private set; }

		/// <summary>
		/// The file specification dictionary.
		/// </summary>
		internal PdfCosDictionary CosDictionary { get; private set; }
	}
}
