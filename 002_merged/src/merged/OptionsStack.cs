/*
 * Lays out entries into multi-page PDF files that share a header band, a page-numbered footer and
 * cached PNG images, and leaves the drawing of each entry to subclasses. ToggleRegistry groups the
 * entries through ReplaceConfig and calls BuildDisk once per group. BuildDisk opens a document for
 * page-by-page saving and feeds each entry to ExitDockingPane. Subclasses place content with
 * EnableStore, which uses SaveAction to measure the space left and EditMenuItem to close the
 * current page and start a new one. The fields currentPage, screenshotView, driveType and
 * resultExtension are shared state that each BuildDisk call resets, so calls on one instance must
 * not overlap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mivoza.Pdf; 
using Mivoza.Pdf.Graphics;
using RocketChatToPDF.Utils;

namespace merged
{
	/// <summary>
	/// A printer capable of making 2 columns PDF printouts with varying ocntents.
	/// </summary>
	/// <typeparam name="A">Control type of entries in passwordlist.</typeparam>
	public abstract class OptionsStack<A> where A:OptionsType, OptionsResolver
	{
		/// <summary>
		/// Read once per closed generic type and printed in every footer after the page number.
		/// </summary>
		private static readonly string ModuleOptionsPanel = ((AssistantToken)DeviceToken.aku.platform).ConnectLine; 
		/// <summary>
		/// Keys for the three style maps below; each map holds only some keys, and indexing a map
		/// with a key it lacks throws KeyNotFoundException.
		/// </summary>
		protected enum IconStack 
		{
			lockCollection,						 
			userDataList,
			cancelHandle,						 
			activeColor,						 
			previousMessage,					 
			addressHeader,
			nextWrapper,						 
			nextLog,
			addressLength,
			valuesHeader,
			valuesCount
		}
		/// <summary>
		/// Font arrays per style, built from the regular or the second font set at the given point
		/// size.
		/// </summary>
		protected Dictionary<IconStack, PdfFont[]> Effect;
		protected Dictionary<IconStack, PdfBrush> errorObserver;
		/// <summary>
		/// Fill brushes; valuesHeader fills both the header band and the footer band.
		/// </summary>
		protected Dictionary<IconStack, PdfBrush> BuildDevice;
		protected static double mappedType;
		protected static double valuesLength;
		protected static double cancelHandle;
		protected static double activeColor;
		protected static double previousMessage;
		protected static double addressHeader;
		protected PdfImage insertName;
		protected Func<PdfImage> emailOrUrl;
		/// <summary>
		/// Cache filled by enterString on its first call; that image is drawn in every footer.
		/// </summary>
		protected PdfImage handleEdit;
		protected Func<PdfImage> enterString;
		protected PdfFixedDocument screenshotView;
		protected PdfPage currentPage;
		/// <summary>
		/// Vertical space already used on currentPage; it starts at 75 so that content begins below
		/// the header band.
		/// </summary>
		protected double resultExtension;
		protected PdfUnicodeTrueTypeFont questionType;
		protected PdfUnicodeTrueTypeFont graphAction;
		/// <summary>
		/// driveType counts the footers drawn in the current document and numbers them;
		/// HeaderObject holds the entry count of the current printout.
		/// </summary>
		protected int driveType, HeaderObject;
		/// <summary>
		/// Set only while ToggleRegistry runs; RemoveDomain reports through it when it is not null.
		/// </summary>
		protected DialogQueue.DriveDesigner AddTemplate;
		/// <summary>
		/// Becomes true when any entry whose ExitDockingPane returned true has deleted set; it
		/// makes BuildDisk rename the finished file.
		/// </summary>
		protected bool attachBinary;
		protected string listParams;
		protected OptionsStack(byte[] flip, byte[] data, TextFileEventArgs[] entry)
		{
			// The helper keeps the image bytes and a back reference, so its delegates can decode
			// each PNG lazily and cache it on this instance.
			ClientTable BuilderStack = new ClientTable();
			BuilderStack.logo = flip;
			BuilderStack.qrHowToUse = data;
			BuilderStack.lock_this = this;
			// Two font sets from the same entries that differ only in the third argument; their
			// first elements also become the 14-point fonts.
			PdfUnicodeTrueTypeFont[] marginLeft = DirectoryToken.IncreaseFile(14, entry, false, false);
			PdfUnicodeTrueTypeFont[] fixedAppWindow = DirectoryToken.IncreaseFile(14, entry, true, false);
			questionType = new PdfUnicodeTrueTypeFont(marginLeft[0], 14);
			graphAction = new PdfUnicodeTrueTypeFont(fixedAppWindow[0], 14);
			Effect = new Dictionary<IconStack, PdfFont[]>
			{
				{ IconStack.lockCollection, DirectoryToken.PublishResource(10, marginLeft) },
				{ IconStack.userDataList, DirectoryToken.PublishResource(10, marginLeft) },
				{ IconStack.cancelHandle, DirectoryToken.PublishResource(10, marginLeft) },
				{ IconStack.activeColor, DirectoryToken.PublishResource(10, marginLeft) },
				{ IconStack.previousMessage, DirectoryToken.PublishResource(10, marginLeft) },
				{ IconStack.addressHeader, DirectoryToken.PublishResource(11, fixedAppWindow) },
				{ IconStack.nextWrapper, DirectoryToken.PublishResource(10, fixedAppWindow) },
				{ IconStack.nextLog, DirectoryToken.PublishResource(15, marginLeft) },
				{ IconStack.addressLength, DirectoryToken.PublishResource(9, marginLeft) },
				{ IconStack.valuesCount, DirectoryToken.PublishResource(10, marginLeft) },
			};
			errorObserver = new Dictionary<IconStack,PdfBrush>()
			{			                                                 
				{ IconStack.userDataList, new PdfBrush(PdfRgbColor.White) },
				{ IconStack.lockCollection, new PdfBrush(PdfRgbColor.White) },
				{ IconStack.cancelHandle, new PdfBrush(PdfRgbColor.Black) },
				{ IconStack.activeColor, new PdfBrush(PdfRgbColor.White) },
				{ IconStack.previousMessage, new PdfBrush(new PdfRgbColor(129, 130, 134)) },
				{ IconStack.valuesHeader, new PdfBrush(new PdfRgbColor(160, 164, 167))},
			};
			BuildDevice = new Dictionary<IconStack,PdfBrush>()
			{
				{ IconStack.lockCollection, new PdfBrush(new PdfRgbColor(76, 230, 66)) },
				{ IconStack.userDataList, new PdfBrush(new PdfRgbColor(74, 160, 251)) },
				{ IconStack.cancelHandle, new PdfBrush(new PdfRgbColor(229, 229, 234)) },
				{ IconStack.activeColor, new PdfBrush(new PdfRgbColor(229, 0, 56)) },
				{ IconStack.valuesHeader, new PdfBrush(new PdfRgbColor(247, 248, 250))}
			};
			// Bound as delegates, so neither image is decoded until it is first drawn.
			emailOrUrl = BuilderStack.ToggleRegistry;
			enterString = BuilderStack.buildDrmTest;
		}
		protected abstract bool ExitDockingPane(A a);
		protected abstract void BatchBuildPackage(A a, double w, double h, List<MemoryHelper> queue, bool topProjects, bool columnPageWidth);
		protected abstract string EditForm();
		protected abstract IEnumerable<IEnumerable<A>> ReplaceConfig(IEnumerable<A> entries);
		protected abstract List<MemoryHelper> SplitQueue(A task);
		/// <summary>
		/// Create a set of printouts, one for each group of the chosen entries.
		/// </summary>
		/// <param name="entries">Chosen entries.</param>
		/// <param name="dataItem">Value handed on to each printout.</param>
		/// <param name="cb">Callback receiving the filename of each printout.</param>
		public virtual void ToggleRegistry(IEnumerable<A> entries, string dataItem, Action<string> cb)
		{
			try 
			{
				// The using disposes the reporter after all groups are written, and the finally
				// clears the field so that RemoveDomain never reports to a disposed object.
				using (AddTemplate = DialogQueue.FormatMenuItem(PartitionFactory.ToggleRegistry(79207)))
				{
					foreach (var set in ReplaceConfig(entries))
					{
						// Each group yields one finished file, whose name goes to the callback
						// before the next group starts.
						cb(BuildDisk(set, dataItem));
					}
				}
			}
			finally
			{
				/* clean up for error handling */
				AddTemplate = null;
			}
		}

		/// <summary>
		/// Create a PDF printout from a list of entries.
		/// </summary>
		/// <param name="entries">Chosen entries.</param>
		/// <param name="dataItem">Value kept for the duration of the printout.</param>
		/// <returns>Filename of the printout.</returns>
		public virtual string BuildDisk(IEnumerable<A> entries, string dataItem)
		{
			listParams = dataItem;
			attachBinary = false;
			driveType = 0;
			screenshotView = new PdfFixedDocument();
			// EditMenuItem first closes any leftover page, then starts page one with the used
			// height reset to 75.
			EditMenuItem();
			// Count enumerates entries here and Aggregate enumerates them again below, so the
			// sequence must yield the same items twice.
			HeaderObject = entries.Count();
			string tempFilename = EditForm();
			using (System.IO.FileStream outputStream = new System.IO.FileStream(tempFilename, FileMode.Create, FileAccess.Write))
			{

				// Pages are saved one by one between BeginSave and EndSave, so RemoveSelection
				// must close the last open page before EndSave.
				screenshotView.BeginSave(outputStream);

				// Folds all entries through InsertProject with one shared accumulator; the flag
				// ends up true if any counted entry had deleted set.
				attachBinary = entries.Aggregate(new MemoryResolver(), InsertProject).lock_this;
				RemoveSelection();
				screenshotView.EndSave();
			}
			// When the flag is set, the finished file is moved to a second name from EditForm, and
			// that name is returned instead.
			if (attachBinary)
			{
				string tempFilename2 = EditForm();
				File.Move(tempFilename, tempFilename2);
				tempFilename = tempFilename2;
			}
			// Clearing the document and page lets the next call start fresh, because EditMenuItem
			// then finds no page to close.
			screenshotView = null;
			currentPage = null;
			return tempFilename;
		}

		/// <summary>
		/// Reports a failure to place content and returns true, which EnableStore passes back to
		/// mean the entry was not placed.
		/// </summary>
		protected virtual bool RemoveDomain()
		{
			Exception ex = new Exception(PartitionFactory.ToggleRegistry(79236));
			if (AddTemplate != null)
				AddTemplate.FormatMenuItem(ex, DialogQueue.MenuItemList.versionInstance);
			return true;
		}
		/// <summary>
		/// Finishes the current page with its bands, then adds a blank page with 75 units marked as
		/// used.
		/// </summary>
		protected virtual void EditMenuItem()
		{
			RemoveSelection();
			resultExtension = 75;
			currentPage = screenshotView.Pages.Add();
		}
		protected virtual void RemoveSelection()
		{
			// Does nothing when no page is open, so a second call in a row has no effect.
			if (currentPage == null)
				return;
			// The bands are drawn after all content of the page.
			GenerateConfig();
			RemoveOptions();
			currentPage.Graphics.CompressAndClose();
			currentPage.Save();
			// Cleared so that later calls skip the page already saved.
			currentPage = null;
		}
		protected virtual void GenerateConfig()
		{
			PdfBrush BrushG = BuildDevice[IconStack.valuesHeader];
			// Fills a 75-unit band across the top edge, which matches the starting value of
			// resultExtension.
			currentPage.Graphics.DrawRectangle(BrushG, 0, 0, currentPage.Width, 75);
		}

		protected virtual void RemoveOptions()
		{
			PdfBrush brush = errorObserver[IconStack.valuesHeader];
			PdfFont[] FooterFonts = Effect[IconStack.addressLength];
			// The footer image is 72 wide with a 25 margin: on a 595-wide page it sits at x=498,
			// and a label 100 wide goes at x=393, after a gap of 5.
			double LogoRight = currentPage.Width - 25 - 72;
			var txtHdr = new VectorResolver(PartitionFactory.ToggleRegistry(79404), FooterFonts, brush, currentPage.Width, 0, true, null, false);
			double LogoLeft = LogoRight - txtHdr.Width - 5;
			// Vertical positions inside the 50-unit footer band, taken from CustomUtils.Reduce
			// applied to the band height and to the text or image height.
			double textBottom = currentPage.Height - 50 + CustomUtils.Reduce(50, new[] { CustomUtils.GetFontHeight(FooterFonts, txtHdr.Height) }).First();
			double imgBottom = currentPage.Height - 50 + CustomUtils.Reduce(50, new[] { 18.4 }).First();
			PdfBrush footerBrush = BuildDevice[IconStack.valuesHeader];
			currentPage.Graphics.DrawRectangle(footerBrush, 0, currentPage.Height - 50, currentPage.Width, 50);

			/* print the left column of the footer */
			var lineDesc = new VectorResolver(String.Format(PartitionFactory.ToggleRegistry(79429), ++driveType, ModuleOptionsPanel), FooterFonts, brush, currentPage.Width, 0, true, null, false);
			lineDesc.CloseComponent(currentPage, 25, textBottom);
			currentPage.Graphics.DrawImage(enterString(), LogoRight, imgBottom, 72, 18.4);
			/* print the right column of the footer */
			txtHdr.CloseComponent(currentPage, LogoLeft, textBottom);
		}

		/// <summary>
		/// Places one entry's pieces and returns null when they are placed, or true after
		/// RemoveDomain has reported a failure; idxTabs must not be empty, because Last() throws on
		/// an empty list.
		/// </summary>
		protected virtual bool? EnableStore(List<MemoryHelper> idxTabs, A entry, double tableX, double tableY, bool displayActive)
		{
			MemoryHelper idxActive = null;
			double depthType = SaveAction();
			// Lazy query; these pieces must share a page with the first part of the last piece.
			IEnumerable<MemoryHelper> idxGrouped = idxTabs.Where(tab => !tab.CanBeDisplayedAlone);
			MemoryHelper idxLast = idxTabs.Last();
			double groupedHeight = idxGrouped.Sum(tab => tab.Height);

			if (idxTabs.Sum(tab => tab.Height) <= depthType)
			{ // we can just add them as they will fit on a page anyway
				BatchBuildPackage(entry, tableX, tableY, idxTabs, true, true);
			}
			else
			{
				// Splits the last piece. For example, with 700 units of space and pieces of 300
				// and 500, the grouped 300 fits and ViewMenu(400) yields the part of the last
				// piece that fills the rest of the page.
				if (groupedHeight < depthType && idxLast.ExitGroup && null != (idxActive = idxLast.ViewMenu(depthType - groupedHeight)))
				{
					BatchBuildPackage(entry, tableX, tableY, idxGrouped.Concat(new[] { idxActive }).ToList(), true, false);
					EditMenuItem();
					// Each further page takes a part no larger than the space left; the loop ends
					// once what remains of idxLast fits.
					while (idxLast.Height > (depthType = SaveAction()))
					{
						idxActive = idxLast.ViewMenu(depthType);
						if (null == idxActive)
							return RemoveDomain();
						BatchBuildPackage(entry, tableX, tableY, new[] { idxActive }.ToList(), false, idxLast.Height == 0);
					}
					if (idxLast.Height > 0)
						BatchBuildPackage(entry, tableX, tableY, new[] { idxLast }.ToList(), false, true);
				}
				else
				{
					// displayActive marks a retry on a fresh page, so a second failure ends the
					// attempt.
					if (displayActive)
						return RemoveDomain(); /* No chance to squeeze it in on one page */
					EditMenuItem();
					// Retries exactly once on a new page.
					return EnableStore(idxTabs, entry, tableX, tableY, true);
				}	
			}
			return null;
		}
		protected virtual double SaveAction()
		{
			return currentPage.Height - resultExtension;
		}
		/// <summary>
		/// Aggregate step: ExitDockingPane runs for every entry, and its result decides whether
		/// that entry's deleted flag joins the running OR.
		/// </summary>
		MemoryResolver InsertProject(MemoryResolver setRandom, A delta)
		{
			if (ExitDockingPane(delta))
				setRandom.lock_this |= delta.deleted;
			return setRandom;
		}

		/// <summary>
		/// A reference type, so the same instance is changed and passed on through every Aggregate
		/// step.
		/// </summary>
		private sealed class MemoryResolver
		{
			public bool lock_this;
		}
		private sealed class ClientTable
		{
			public OptionsStack<A> lock_this;

			public byte[] logo;

			public byte[] qrHowToUse;

			/// <summary>
			/// Decodes logo once and caches the image on the owner; later calls return the cached
			/// image.
			/// </summary>
			internal PdfImage ToggleRegistry()
			{
				if (lock_this.insertName != null)
					return lock_this.insertName;
				using (MemoryStream epsilon = new MemoryStream(logo))
				{
					lock_this.insertName = new PdfPngImage(epsilon);
					return lock_this.insertName;
				}
			}
			/// <summary>
			/// Decodes qrHowToUse the same way; the footer calls this on every page, but decoding
			/// happens only once.
			/// </summary>
			internal PdfImage buildDrmTest()
			{
				if (lock_this.handleEdit != null)
					return lock_this.handleEdit;
				using (MemoryStream epsilon = new MemoryStream(qrHowToUse))
				{
					lock_this.handleEdit = new PdfPngImage(epsilon);
					return lock_this.handleEdit;
				}
			}
		}
	}
}
