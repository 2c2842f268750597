// The document information dictionary (/Info); missing from the tree, written from its callers.
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Document information: title, author, dates and the like.
	/// </summary>
	public class PdfDocumentInformation
	{
		private PdfCosDictionary cosDictionary;

		/// <summary>
		/// Empty information.
		/// </summary>
		public PdfDocumentInformation()
		{
			cosDictionary = new PdfCosDictionaryContainer();
		}

		internal PdfDocumentInformation(PdfCosDictionary cosDictionary)
		{
			this.cosDictionary = cosDictionary;
		}

		/// <summary>
		/// The /Info dictionary.
		/// </summary>
		internal PdfCosDictionary CosDictionary
		{
			get { return cosDictionary; }
		}

		// A missing entry reads as empty text, as the XMP writer reads these properties.
		private string GetText(PdfCosName key)
		{
			PdfCosString value = cosDictionary[key] as PdfCosString;
			if (value == null)
				return string.Empty;
			if (value.BinaryValue != null)
				return EditorTable.CheckActivator(value.BinaryValue, 0, value.BinaryValue.Length);
			return value.Value;
		}

		private void SetText(PdfCosName key, string value)
		{
			cosDictionary[key] = value == null ? null : new PdfCosString(value);
		}

		/// <summary>Document title.</summary>
		public string Title
		{
			get { return GetText(PdfNames.GetMatchingName("/Title")); }
			set { SetText(PdfNames.GetMatchingName("/Title"), value); }
		}

		/// <summary>Author.</summary>
		public string Author
		{
			get { return GetText(PdfNames.GetMatchingName("/Author")); }
			set { SetText(PdfNames.GetMatchingName("/Author"), value); }
		}

		/// <summary>Subject.</summary>
		public string Subject
		{
			get { return GetText(PdfNames.GetMatchingName("/Subject")); }
			set { SetText(PdfNames.GetMatchingName("/Subject"), value); }
		}

		/// <summary>Keywords.</summary>
		public string Keywords
		{
			get { return GetText(PdfNames.GetMatchingName("/Keywords")); }
			set { SetText(PdfNames.GetMatchingName("/Keywords"), value); }
		}

		/// <summary>Application that made the original document.</summary>
		public string Creator
		{
			get { return GetText(PdfNames.Creator); }
			set { SetText(PdfNames.Creator, value); }
		}

		/// <summary>Application that wrote the PDF.</summary>
		public string Producer
		{
			get { return GetText(PdfNames.GetMatchingName("/Producer")); }
			set { SetText(PdfNames.GetMatchingName("/Producer"), value); }
		}

		/// <summary>Creation date; DateTime.MinValue when unknown.</summary>
		public DateTime CreationDate
		{
			get { return EditorTable.RemoveIcon(GetText(PdfNames.CreationDate)); }
			set { SetText(PdfNames.CreationDate, EditorTable.SplitMenu(value)); }
		}

		/// <summary>Last modification date; DateTime.MinValue when unknown.</summary>
		public DateTime ModifyDate
		{
			get { return EditorTable.RemoveIcon(GetText(PdfNames.ModDate)); }
			set { SetText(PdfNames.ModDate, EditorTable.SplitMenu(value)); }
		}
	}
}
