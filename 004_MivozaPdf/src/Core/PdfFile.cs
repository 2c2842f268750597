// The PDF file under a document: its catalog, trailer data, the parser of a loaded file, and the
// writer (whole file, incremental update, or page by page). Missing from the tree; written from
// its callers (PdfDocument, PdfFixedDocument, PdfPage).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core
{
	public class PdfFile
	{
		private SolutionStream catalog;
		private PdfCosDictionaryContainer documentInformation;
		private BitmapSite parser;
		private Stream source;
		private PdfSecurityHandler securityHandler;
		private string version = "1.7";
		private byte[] id;

		/// <summary>
		/// A new, empty file: a catalog with an empty page tree.
		/// </summary>
		internal PdfFile()
		{
			catalog = new SolutionStream();
			PdfCosDictionaryContainer pages = new PdfCosDictionaryContainer();
			pages[PdfNames.Type] = PdfNames.GetMatchingName("/Pages");
			pages[PdfNames.Kids] = new PdfCosArray();
			pages[PdfNames.Count] = new PdfCosNumber(0);
			catalog[PdfNames.Pages] = pages;
		}

		/// <summary>
		/// Loads a file.
		/// </summary>
		internal PdfFile(Stream stream) : this(stream, null, null)
		{
		}

		/// <summary>
		/// Loads a file, opening it with password when it is encrypted.
		/// </summary>
		internal PdfFile(Stream stream, string password, PdfDocumentFeatures documentFeatures)
		{
			source = stream;
			parser = new BitmapSite(stream);
			if (!parser.BatchBuildWindow())
				throw new Exceptions.PdfInvalidDataException("The stream does not hold a readable PDF file.");
			parser.DetachDockingPane(password);
			parser.ShowBitmap();
			parser.BatchBuildTemplate();
			parser.EnableToolbox();
			parser.QuoteNode();
			parser.DisposeEmulator();
			parser.ExitImage();
			// Every object is read and every reference resolved, so the catalog's form, outline and
			// names and the pages' annotations are objects when the document reads them.
			parser.RebuildPane();
			ResolveLoadedObjects();
			catalog = parser.BuildSymbol;
			documentInformation = parser.Join;
			securityHandler = parser.GenerateAssistant;
			if (!string.IsNullOrEmpty(parser.CloseFile))
				version = parser.CloseFile;
		}

		/// <summary>
		/// The document catalog.
		/// </summary>
		internal SolutionStream Catalog
		{
			get { return catalog; }
		}

		/// <summary>
		/// The parser of a loaded file (null for a new file).
		/// </summary>
		internal BitmapSite SelectMenuItem
		{
			get { return parser; }
		}

		/// <summary>
		/// Security handler of a loaded encrypted file.
		/// </summary>
		internal PdfSecurityHandler SecurityHandler
		{
			get { return securityHandler; }
		}

		/// <summary>
		/// The document information dictionary (/Info).
		/// </summary>
		internal PdfCosDictionary DocumentInformation
		{
			get { return documentInformation; }
			set { documentInformation = value == null ? null : value as PdfCosDictionaryContainer ?? new PdfCosDictionaryContainer(value); }
		}

		/// <summary>
		/// Version from the file header ("1.7").
		/// </summary>
		internal string PdfVersion
		{
			get { return version; }
		}

		/// <summary>
		/// The file ID; null until set.
		/// </summary>
		internal byte[] ID
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Number of pages.
		/// </summary>
		internal int PageCount
		{
			get
			{
				if (parser != null)
					return parser.DisposeSymbol.Count;
				PdfCosDictionary pages = catalog[PdfNames.Pages] as PdfCosDictionary;
				return pages == null ? 0 : pages.AttachControl(PdfNames.Count, 0);
			}
		}

		/// <summary>
		/// The object with the given number in a loaded file.
		/// </summary>
		internal PdfCosObject GetCosObjectByNumber(uint objectNumber, bool loadStreamContent)
		{
			if (parser == null || objectNumber >= parser.ExtractXmlFile || parser.ToggleMemory[objectNumber] == null)
				return null;
			return parser.ExtractCommand(new PdfCosIndirectReference((int)objectNumber, 0), parser.GenerateAssistant, loadStreamContent, "");
		}

		/// <summary>
		/// The given pages as new pages that belong to no document.
		/// </summary>
		internal PdfPage[] ExtractPages(int[] pageIndexes, bool loadContent)
		{
			PdfPage[] pages = new PdfPage[pageIndexes.Length];
			for (int i = 0; i < pageIndexes.Length; i++)
			{
				PdfCosDictionary dictionary = parser.ChangeMenu(pageIndexes[i]);
				PdfCosDictionaryContainer container = new PdfCosDictionaryContainer(dictionary);
				container[PdfNames.Type] = PdfNames.Page;
				pages[i] = new PdfPage(container, loadContent ? 3 : 0, true, true);
			}
			return pages;
		}

		/// <summary>
		/// The outline of the file.
		/// </summary>
		internal PdfOutlineItemCollection ExtractOutlines()
		{
			return new PdfFixedDocument(this).Outline;
		}

		/// <summary>
		/// The named destinations of the file.
		/// </summary>
		internal PdfNamedDestinationCollection ExtractNamedDestinations(bool resolve)
		{
			return new PdfFixedDocument(this).NamedDestinations;
		}

		/// <summary>
		/// The document-level JavaScript of the file.
		/// </summary>
		internal PdfJavaScriptBlockCollection ExtractJavaScriptFragments()
		{
			return new PdfFixedDocument(this).JavaScriptBlocks;
		}

		/// <summary>
		/// The file attachments of the file.
		/// </summary>
		internal PdfDocumentFileAttachmentCollection ExtractFileAttachments()
		{
			return new PdfFixedDocument(this).FileAttachments;
		}

		#region Writing

		private MenuContext BeginWrite(Stream stream, PdfSecurityHandler handler, long firstObjectNumber, bool incremental)
		{
			MenuContext context = new MenuContext(firstObjectNumber, stream, handler ?? new BookmarkScope(), incremental);
			if (!incremental)
			{
				StreamSite.CheckActivator(stream, "%PDF-" + version + "\n");
				stream.Write(new byte[] { (byte)'%', 0xE2, 0xE3, 0xCF, 0xD3, (byte)'\n' }, 0, 6);
			}
			return context;
		}

		/// <summary>
		/// Numbers every object reachable from the catalog and the information dictionary that has
		/// no number in this pass, and writes every one not yet written in it.
		/// </summary>
		private void WriteObjects(MenuContext context)
		{
			List<DomainTable> all = new List<DomainTable>();
			foreach (var entry in catalog.CopyMethod(catalog, true))
				all.Add(entry.Key);
			if (documentInformation != null)
				foreach (var entry in catalog.CopyMethod(documentInformation, true))
					if (!all.Contains(entry.Key))
						all.Add(entry.Key);

			long objectNumber = context.IncreasePath;
			foreach (DomainTable item in all)
				objectNumber = item.AssignObjectNumber(context, objectNumber);
			context.SelectMenuItem(objectNumber);
			context.IncreasePath = objectNumber;

			// In an incremental update a loaded object is written again when it now refers to an
			// object the update adds (a page that was drawn on refers to its new content).
			if (context.ShowReference)
				foreach (DomainTable item in all)
				{
					PdfCosDictionaryContainer container = item as PdfCosDictionaryContainer;
					if (container != null && container.OpenSelection != 0 && RefersToNew(container))
						container.ViewMemory = true;
				}

			foreach (DomainTable item in all)
				item.Write(context, item.Number);
		}

		private static bool RefersToNew(PdfCosObject value)
		{
			PdfCosDictionary dictionary = value as PdfCosDictionary;
			if (dictionary != null)
			{
				foreach (string key in dictionary.Keys)
					if (IsNew(dictionary[key]))
						return true;
				return false;
			}
			PdfCosArray array = value as PdfCosArray;
			if (array != null)
				for (int i = 0; i < array.Length; i++)
					if (IsNew(array[i]))
						return true;
			return false;
		}

		// A child written as a reference is new when it has no number in the loaded file; a direct
		// child is new when something it holds is.
		private static bool IsNew(PdfCosObject child)
		{
			PdfCosDictionaryContainer container = child as PdfCosDictionaryContainer;
			return container != null ? container.OpenSelection == 0 : RefersToNew(child);
		}

		private void WriteTrailer(MenuContext context, byte[] documentID, PdfSecurityHandler handler, long previousXref)
		{
			Stream stream = context.SelectReference;
			PdfCosDictionaryContainer encrypt = null;
			if (handler != null)
			{
				encrypt = handler.RemoveForm();
				if (encrypt != null)
				{
					long number = encrypt.AssignObjectNumberNoCheck(context, context.IncreasePath);
					context.SelectMenuItem(number);
					context.IncreasePath = number;
					PdfSecurityHandler saved = context.SplitPackage;
					context.SplitPackage = new BookmarkScope();
					encrypt.WriteNoCheck(context, encrypt.Number);
					context.SplitPackage = saved;
				}
			}

			long size = context.IncreasePath;
			long xrefPosition = stream.Position;
			if (previousXref > 0)
			{
				// An incremental update lists only the objects it writes, in runs of consecutive
				// numbers; the other objects stay as the earlier tables list them.
				StreamSite.CheckActivator(stream, "xref\n");
				for (long i = 1; i < size; )
				{
					long end = i;
					while (end < size && end < context.SplitProject.Length && context.SplitProject[end] > 0)
						end++;
					if (end > i)
					{
						StreamSite.CheckActivator(stream, i.ToString(CultureInfo.InvariantCulture) + " " + (end - i).ToString(CultureInfo.InvariantCulture) + "\n");
						for (long j = i; j < end; j++)
							StreamSite.CheckActivator(stream, context.SplitProject[j].ToString("0000000000", CultureInfo.InvariantCulture) + " 00000 n \n");
					}
					i = end + 1;
				}
			}
			else
			{
				StreamSite.CheckActivator(stream, "xref\n0 " + size.ToString(CultureInfo.InvariantCulture) + "\n");
				StreamSite.CheckActivator(stream, "0000000000 65535 f \n");
				for (long i = 1; i < size; i++)
				{
					long offset = i < context.SplitProject.Length ? context.SplitProject[i] : 0;
					if (offset > 0)
						StreamSite.CheckActivator(stream, offset.ToString("0000000000", CultureInfo.InvariantCulture) + " 00000 n \n");
					else
						StreamSite.CheckActivator(stream, "0000000000 00001 f \n");
				}
			}

			StreamSite.CheckActivator(stream, "trailer\n<<\n/Size " + size.ToString(CultureInfo.InvariantCulture) + "\n/Root " + catalog.Number.ToString(CultureInfo.InvariantCulture) + " 0 R\n");
			if (documentInformation != null)
				StreamSite.CheckActivator(stream, "/Info " + documentInformation.Number.ToString(CultureInfo.InvariantCulture) + " 0 R\n");
			if (encrypt != null)
				StreamSite.CheckActivator(stream, "/Encrypt " + encrypt.Number.ToString(CultureInfo.InvariantCulture) + " 0 R\n");
			if (previousXref > 0)
				StreamSite.CheckActivator(stream, "/Prev " + previousXref.ToString(CultureInfo.InvariantCulture) + "\n");
			if (documentID != null)
			{
				string hex = EditorTable.ReduceTreeNode(documentID);
				StreamSite.CheckActivator(stream, "/ID [" + hex + " " + hex + "]\n");
			}
			StreamSite.CheckActivator(stream, ">>\nstartxref\n" + xrefPosition.ToString(CultureInfo.InvariantCulture) + "\n%%EOF\n");
			stream.Flush();
		}

		/// <summary>
		/// A loaded file is written anew with new object numbers, so every reference its objects
		/// still hold by number is first replaced by the object it points to. The parser resolves
		/// the loaded objects; objects loaded meanwhile are resolved in the next round.
		/// </summary>
		internal void ResolveLoadedObjects()
		{
			if (parser == null)
				return;
			int loaded = -1;
			while (true)
			{
				int count = 0;
				for (long i = 0; i < parser.ExtractXmlFile; i++)
					if (parser.ToggleMemory[i] != null && parser.ToggleMemory[i].ReferencedObject != null)
						count++;
				if (count == loaded)
					break;
				loaded = count;
				parser.RebuildAssistant();
			}
		}

		/// <summary>
		/// Writes the whole file.
		/// </summary>
		internal void ShowBitmap(Stream stream, byte[] documentID, PdfSecurityHandler handler, bool compressObjects)
		{
			ResolveLoadedObjects();
			MenuContext context = BeginWrite(stream, handler, 1, false);
			WriteObjects(context);
			WriteTrailer(context, documentID, handler, 0);
		}

		/// <summary>
		/// Appends the changes to the loaded file as an incremental update.
		/// </summary>
		internal void SortComponent(Stream stream, byte[] documentID, PdfSecurityHandler handler, long firstObjectNumber)
		{
			if (parser == null)
			{
				ShowBitmap(stream, documentID, handler, false);
				return;
			}
			// The update goes after the loaded file: at the end of the stream it was loaded from,
			// or after a copy of it in a new stream.
			if (stream == source)
				stream.Seek(0, SeekOrigin.End);
			else if (stream.Position == 0)
			{
				long position = source.Position;
				source.Position = 0;
				source.CopyTo(stream);
				source.Position = position;
			}
			StreamSite.CheckActivator(stream, "\n");
			MenuContext context = BeginWrite(stream, handler, firstObjectNumber, true);
			WriteObjects(context);
			WriteTrailer(context, documentID, handler, parser.RebuildMethod);
		}

		/// <summary>
		/// Starts a page by page save: writes the header and numbers the catalog and the page tree
		/// root, so pages can refer to them before they are written.
		/// </summary>
		internal MenuContext DisposeEmulator(Stream stream, PdfSecurityHandler handler, long firstObjectNumber)
		{
			MenuContext context = BeginWrite(stream, handler, Math.Max(1, firstObjectNumber), false);
			long objectNumber = context.IncreasePath;
			objectNumber = catalog.AssignObjectNumber(context, objectNumber);
			PdfCosDictionaryContainer pages = catalog[PdfNames.Pages] as PdfCosDictionaryContainer;
			if (pages != null)
				objectNumber = pages.AssignObjectNumber(context, objectNumber);
			context.SelectMenuItem(objectNumber);
			context.IncreasePath = objectNumber;
			return context;
		}

		/// <summary>
		/// Ends a page by page save: writes what is left and the cross-reference table.
		/// </summary>
		internal void ResolvePciture(MenuContext context, byte[] documentID)
		{
			WriteObjects(context);
			WriteTrailer(context, documentID, context.SplitPackage is BookmarkScope ? null : context.SplitPackage, 0);
		}

		#endregion
	}
}
