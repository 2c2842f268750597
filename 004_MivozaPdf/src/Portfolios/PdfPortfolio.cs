// A PDF portfolio; missing from the tree, written from its callers (PdfPortfolioFolderCollection)
// over PdfPortfolioBuilder (the /Collection dictionary) and PdfPortfolioItemCollection.
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Portfolios
{
	/// <summary>
	/// A document whose embedded files are shown as a portfolio.
	/// </summary>
	public class PdfPortfolio : PdfFixedDocument
	{
		private PdfPortfolioBuilder collection;
		private PdfPortfolioItemCollection items;

		/// <summary>
		/// A new, empty portfolio.
		/// </summary>
		public PdfPortfolio()
		{
			collection = new PdfPortfolioBuilder();
			Catalog[PdfNames.Collection] = collection.CosDictionary;
			items = new PdfPortfolioItemCollection(Catalog);
		}

		/// <summary>
		/// A portfolio loaded from a stream; a file without /Collection gets one.
		/// </summary>
		public PdfPortfolio(Stream stream) : base(stream)
		{
			PdfCosDictionary collectionDictionary = Catalog[PdfNames.Collection] as PdfCosDictionary;
			collection = collectionDictionary != null ? new PdfPortfolioBuilder(collectionDictionary) : new PdfPortfolioBuilder();
			Catalog[PdfNames.Collection] = collection.CosDictionary;
			items = new PdfPortfolioItemCollection(Catalog);
		}

		/// <summary>
		/// The embedded files.
		/// </summary>
		public PdfPortfolioItemCollection Items
		{
			get { return items; }
		}

		/// <summary>
		/// The root of the folder tree.
		/// </summary>
		public PdfPortfolioFolder RootFolder
		{
			get { return collection.RootFolder; }
		}

		/// <summary>
		/// How a viewer first shows the files.
		/// </summary>
		public PdfPortfolioDisplayMode DisplayMode
		{
			get { return collection.DisplayMode; }
			set { collection.DisplayMode = value; }
		}

		/// <summary>
		/// The attribute fields shown for each file.
		/// </summary>
		public PdfPortfolioAttributeDefinitions Schema
		{
			get { return collection.Schema; }
			set { collection.Schema = value; }
		}

		/// <summary>
		/// The sort order of the files.
		/// </summary>
		public PdfPortfolioSortInformation Sort
		{
			get { return collection.Sort; }
			set { collection.Sort = value; }
		}

		/// <summary>
		/// Writes the items as the /Names /EmbeddedFiles tree, sorted by name, and numbers the folders.
		/// </summary>
		protected override void UpdateFileAttachments()
		{
			base.UpdateFileAttachments();
			int folderId = 0;
			RootFolder.IterateTree(ref folderId);
			if (items.Count == 0)
				return;
			items.SearchBuilder();
			PdfCosDictionary names = Catalog[PdfNames.Names] as PdfCosDictionary;
			if (names == null)
			{
				names = new PdfCosDictionary();
				Catalog[PdfNames.Names] = names;
			}
			PdfCosDictionary embeddedFiles = names[PdfNames.EmbeddedFiles] as PdfCosDictionary;
			if (embeddedFiles == null)
			{
				embeddedFiles = new PdfCosDictionaryContainer();
				names[PdfNames.EmbeddedFiles] = embeddedFiles;
			}
			embeddedFiles[PdfNames.Names] = items.CheckActivator;
			embeddedFiles[PdfNames.Kids] = null;
		}
	}
}
