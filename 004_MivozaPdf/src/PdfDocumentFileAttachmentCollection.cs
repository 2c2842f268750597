// The document's embedded files; missing from the tree, written from its callers.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Collection of files attached to the document.
	/// </summary>
	public class PdfDocumentFileAttachmentCollection : Collection<PdfDocumentFileAttachment>
	{
		private PdfCosArray names = new PdfCosArray();

		/// <summary>
		/// The attachments of a catalog's /Names /EmbeddedFiles tree.
		/// </summary>
		internal PdfDocumentFileAttachmentCollection(PdfCosDictionary catalog)
		{
			PdfCosDictionary namesDictionary = catalog[PdfNames.Names] as PdfCosDictionary;
			if (namesDictionary == null)
				return;
			List<KeyValuePair<string, PdfCosObject>> entries = new List<KeyValuePair<string, PdfCosObject>>();
			PdfNamedDestinationCollection.ReadNameTree(namesDictionary[PdfNames.EmbeddedFiles] as PdfCosDictionary, entries);
			foreach (var entry in entries)
			{
				PdfCosDictionary fileSpecification = entry.Value as PdfCosDictionary;
				if (fileSpecification != null)
					Add(new PdfDocumentFileAttachment(new PdfCosString(entry.Key), fileSpecification));
			}
		}

		/// <summary>
		/// The attachment with the given file name; null when there is none.
		/// </summary>
		public PdfDocumentFileAttachment this[string fileName]
		{
			get
			{
				foreach (PdfDocumentFileAttachment item in this)
					if (item.FileName.Value == fileName)
						return item;
				return null;
			}
		}

		/// <summary>
		/// Builds the name tree's /Names array, sorted by file name.
		/// </summary>
		internal void SplitMenu()
		{
			List<PdfDocumentFileAttachment> sorted = new List<PdfDocumentFileAttachment>(this);
			sorted.Sort((a, b) => string.CompareOrdinal(a.FileName.Value, b.FileName.Value));
			names = new PdfCosArray();
			foreach (PdfDocumentFileAttachment item in sorted)
			{
				names.Add(item.FileName);
				names.Add(item.CosDictionary);
			}
		}

		/// <summary>
		/// The /Names array built by SplitMenu.
		/// </summary>
		internal PdfCosArray ReduceTreeNode
		{
			get { return names; }
		}
	}
}
