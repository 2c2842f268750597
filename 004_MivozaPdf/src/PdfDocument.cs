// Base of the document classes (fixed and flow documents); missing from the tree, written from
// its callers and subclasses.
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.DigitalSignatures;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Base class for PDF documents.
	/// </summary>
	public abstract class PdfDocument
	{
		/// <summary>
		/// The file the document is stored in.
		/// </summary>
		internal PdfFile pdfFile;

		/// <summary>
		/// Security handler of the loaded file (null when not encrypted).
		/// </summary>
		internal PdfSecurityHandler securityHandler;

		/// <summary>
		/// The document ID (first element of the trailer's /ID).
		/// </summary>
		internal byte[] id;

		/// <summary>
		/// Document security store (/DSS) of signed documents.
		/// </summary>
		internal PdfDocumentSecurityStore documentSecurityStore;

		/// <summary>
		/// Binds the document to its file and takes the file's ID, or makes a new one.
		/// </summary>
		protected virtual void InitDocument(PdfFile file)
		{
			this.pdfFile = file;
			this.id = file.ID;
			if (this.id == null)
			{
				this.id = Guid.NewGuid().ToByteArray();
				file.ID = this.id;
			}
		}

		/// <summary>
		/// The underlying file.
		/// </summary>
		internal PdfFile CloseFile
		{
			get { return pdfFile; }
		}

		/// <summary>
		/// The document catalog.
		/// </summary>
		internal PdfCosDictionary Catalog
		{
			get { return pdfFile.Catalog; }
		}

		/// <summary>
		/// Gets the document ID.
		/// </summary>
		public byte[] ID
		{
			get { return id; }
		}

		/// <summary>
		/// Gets or sets the document language (the catalog's /Lang).
		/// </summary>
		public virtual string Language
		{
			get
			{
				PdfCosString language = this.Catalog[PdfNames.Lang] as PdfCosString;
				return language == null ? null : language.Value;
			}
			set
			{
				this.Catalog[PdfNames.Lang] = value == null ? null : new PdfCosString(value);
			}
		}

		/// <summary>
		/// Saves the document to a stream.
		/// </summary>
		public void Save(Stream stream)
		{
			Save(stream, null, false);
		}

		/// <summary>
		/// Saves the document to a stream.
		/// </summary>
		public abstract void Save(Stream stream, PdfSecurityHandler securityHandler, bool enableObjectCompression);

		/// <summary>
		/// Writes the file attachments into the catalog before saving.
		/// </summary>
		protected virtual void UpdateFileAttachments()
		{
		}
	}
}
