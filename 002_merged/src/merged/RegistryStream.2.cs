/*
 * Renders sequences of items into paged PDF files, one file per group that the subclass's SavePage
 * yields. FormatMenuItem drives the run under a progress dialog and passes each finished file path
 * to a callback. ConnectLine builds one document: it opens the first page before saving starts,
 * visits items through ReduceGroup, and closes the last page before EndSave. ExtractDeployment
 * places an item's measured parts, splitting the last part across pages when it does not fit. Each
 * page closed by SelectXmlFile gets a 75-point top band and a 50-point footer, and the document,
 * page, topMargin and progress fields hold state only during a run.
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
	public abstract class RegistryStream<A> where A : VectorTree, OptionsResolver
	{
		/// <summary>
		/// Keys into lineFonts, textBrushes and backgroundBrushes. Not every key is present in each
		/// map, and reading a missing key through the dictionary indexer throws
		/// KeyNotFoundException.
		/// </summary>
		protected enum LineSettings
		{
			variableHandle,
			uriList,
			versionInstance,
			fontAvailable,
			idAvailable,
			versionSet,
			variableMap,
			syncObjectToken,
			lineID,
			cancelEnabled,
			childSyncObject
		}

		/// <summary>
		/// Accumulator for the Aggregate in ConnectLine; its single flag becomes hasDeletedItems
		/// once every item has been visited.
		/// </summary>
		private sealed class VectorList
		{
			public bool variableHandle;
		}

        /// <summary>
        /// Read once per closed generic type and inserted as the second argument of each footer's
        /// page label.
        /// </summary>
        private static readonly string versionLabel = ((AssistantToken)DeviceToken.aku.platform).ConnectLine;

		protected Dictionary<LineSettings, PdfFont[]> lineFonts;

		protected Dictionary<LineSettings, PdfBrush> textBrushes;

		protected Dictionary<LineSettings, PdfBrush> backgroundBrushes;

		protected static double indentWidth;

		protected static double contentWidth;

		protected static double versionInstance;

		protected static double fontAvailable;

		protected static double idAvailable;

		protected static double versionSet;

		protected PdfImage headerImage;

		protected Func<PdfImage> getHeaderImage;

		protected PdfImage footerImage;

		protected Func<PdfImage> getFooterImage;

		protected PdfFixedDocument document;

		protected PdfPage page;

		protected double topMargin;

		protected PdfUnicodeTrueTypeFont regularFont;

		protected PdfUnicodeTrueTypeFont boldFont;

		protected int pageNumber;

		protected int itemCount;

		protected DialogQueue.DriveDesigner progress;

		protected bool hasDeletedItems;

		protected string title;

		protected abstract bool ReduceGroup(A a);

		protected abstract void SelectSolution(A a, double d, double e, List<MemoryHelper> pages, bool lastPage, bool includeTimeStamp);

		protected abstract string CloseProcess();

		protected abstract IEnumerable<IEnumerable<A>> SavePage(IEnumerable<A> collection);

		protected abstract List<MemoryHelper> ToggleDockingPane(A item);

		protected RegistryStream(byte[] headerImageBytes, byte[] footerImageBytes, TextFileEventArgs[] fonts)
		{
			// Two font sets are built at 14 points, differing only in the third argument; the
			// first entry of each becomes regularFont or boldFont.
			PdfUnicodeTrueTypeFont[] array = DatabaseOptions.FormatMenuItem(14.0, fonts, false, false);
			PdfUnicodeTrueTypeFont[] array2 = DatabaseOptions.FormatMenuItem(14.0, fonts, true, false);
			regularFont = new PdfUnicodeTrueTypeFont(array[0], 14.0);
			boldFont = new PdfUnicodeTrueTypeFont(array2[0], 14.0);
			// Each line style gets its own font array at its own size, with versionSet and
			// variableMap built from the second set; cancelEnabled gets no font.
			lineFonts = new Dictionary<LineSettings, PdfFont[]>();
            lineFonts.Add(LineSettings.variableHandle, DatabaseOptions.FormatMenuItem(10.0, array));
            lineFonts.Add(LineSettings.uriList, DatabaseOptions.FormatMenuItem(10.0, array));
            lineFonts.Add(LineSettings.versionInstance, DatabaseOptions.FormatMenuItem(10.0, array));
            lineFonts.Add(LineSettings.fontAvailable, DatabaseOptions.FormatMenuItem(10.0, array));
            lineFonts.Add(LineSettings.idAvailable, DatabaseOptions.FormatMenuItem(10.0, array));
            lineFonts.Add(LineSettings.versionSet, DatabaseOptions.FormatMenuItem(11.0, array2));
            lineFonts.Add(LineSettings.variableMap, DatabaseOptions.FormatMenuItem(10.0, array2));
            lineFonts.Add(LineSettings.syncObjectToken, DatabaseOptions.FormatMenuItem(15.0, array));
            lineFonts.Add(LineSettings.lineID, DatabaseOptions.FormatMenuItem(9.0, array));
            lineFonts.Add(LineSettings.childSyncObject, DatabaseOptions.FormatMenuItem(10.0, array));
            textBrushes = new Dictionary<LineSettings, PdfBrush>
			{
				{
					LineSettings.uriList,
					new PdfBrush(PdfRgbColor.White)
				},
				{
					LineSettings.variableHandle,
					new PdfBrush(PdfRgbColor.White)
				},
				{
					LineSettings.versionInstance,
					new PdfBrush(PdfRgbColor.Black)
				},
				{
					LineSettings.fontAvailable,
					new PdfBrush(PdfRgbColor.White)
				},
				{
					LineSettings.idAvailable,
					new PdfBrush(new PdfRgbColor(129, 130, 134))
				},
				{
					LineSettings.cancelEnabled,
					new PdfBrush(new PdfRgbColor(160, 164, 167))
				}
			};
			backgroundBrushes = new Dictionary<LineSettings, PdfBrush>
			{
				{
					LineSettings.variableHandle,
					new PdfBrush(new PdfRgbColor(76, 230, 66))
				},
				{
					LineSettings.uriList,
					new PdfBrush(new PdfRgbColor(74, 160, 251))
				},
				{
					LineSettings.versionInstance,
					new PdfBrush(new PdfRgbColor(229, 229, 234))
				},
				{
					LineSettings.fontAvailable,
					new PdfBrush(new PdfRgbColor(229, 0, 56))
				},
				{
					LineSettings.cancelEnabled,
					new PdfBrush(new PdfRgbColor(247, 248, 250))
				}
			};
            // Decodes the PNG on first use and caches it, so later pages reuse one image object
            // and the byte array stays captured by this delegate.
            getHeaderImage = delegate
			{
				if (headerImage != null)
				{
					return headerImage;
				}
				using (MemoryStream stream = new MemoryStream(headerImageBytes))
				{
					headerImage = new PdfPngImage(stream);
					return headerImage;
				}
			};
			getFooterImage = delegate
			{
				if (footerImage != null)
				{
					return footerImage;
				}
				using (MemoryStream stream = new MemoryStream(footerImageBytes))
				{
					footerImage = new PdfPngImage(stream);
					return footerImage;
				}
			};
		}

		public virtual void FormatMenuItem(IEnumerable<A> values, string title, Action<string> action)
		{
			try
			{
				// The dialog is also stored in progress so CheckPage can report placement failures
				// during rendering; the outer finally clears it even if creating the dialog or
				// rendering throws.
				DialogQueue.DriveDesigner dialog = progress = DialogQueue.FormatMenuItem(WindowSite.FormatMenuItem(71208));
				try
				{
					// Each group from SavePage is written as its own file, and the callback
					// receives that path before the next group is rendered.
					using (IEnumerator<IEnumerable<A>> enumerator = SavePage(values).GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							IEnumerable<A> current = enumerator.Current;
							action(ConnectLine(current, title));
						}
					}
				}
				finally
				{
					if (dialog != null)
					{
						dialog.Dispose();
					}
				}
			}
			finally
			{
				progress = null;
			}
		}

		public virtual string ConnectLine(IEnumerable<A> values, string name)
		{
			title = name;
			hasDeletedItems = false;
			document = new PdfFixedDocument();
			// Called before BeginSave; page is null at this point after a previous run, so this
			// only adds the first page and sets topMargin to 75.
			ExtractPlugin();
			itemCount = values.Count();
			string text = CloseProcess();
			using (System.IO.FileStream stream = new System.IO.FileStream(text, FileMode.Create, FileAccess.Write))
			{
				document.BeginSave(stream);
				// ReduceGroup runs for every item, because it is evaluated before the flag; an
				// item's deleted flag counts only when ReduceGroup returns true.
				hasDeletedItems = values.Aggregate(new VectorList(), FormatAction).variableHandle;
				// Closes the last open page so its header and footer are drawn before EndSave.
				SelectXmlFile();
				document.EndSave();
			}
			if (hasDeletedItems)
			{
				// CloseProcess is asked for a second path after hasDeletedItems is set, and the
				// finished file is moved there.
				string text2 = CloseProcess();
				File.Move(text, text2);
				text = text2;
			}
			document = null;
			page = null;
			return text;
		}

		/// <summary>
		/// Reports a placement failure to the progress dialog when one is open and returns true,
		/// which ExtractDeployment passes on as its failure result.
		/// </summary>
		protected virtual bool CheckPage()
		{
			Exception error = new Exception(WindowSite.FormatMenuItem(71237));
			if (progress != null)
			{
				progress.FormatMenuItem(error, DialogQueue.MenuItemList.versionInstance);
			}
			return true;
		}

		protected virtual void ExtractPlugin()
		{
			SelectXmlFile();
			topMargin = 75.0;
			page = document.Pages.Add();
		}

		/// <summary>
		/// Draws the header band and footer, then compresses and saves the page; with no open page
		/// it does nothing, so calling it twice is harmless.
		/// </summary>
		protected virtual void SelectXmlFile()
		{
			if (page != null)
			{
				GenerateDockingPane();
				BuildControl();
				page.Graphics.CompressAndClose();
				page.Save();
				page = null;
			}
		}

		protected virtual void GenerateDockingPane()
		{
			PdfBrush brush = backgroundBrushes[LineSettings.cancelEnabled];
			// The band is 75 points high, the same value ExtractPlugin gives topMargin, so content
			// starts below it.
			page.Graphics.DrawRectangle(brush, 0.0, 0.0, page.Width, 75.0);
		}

		protected virtual void BuildControl()
		{
			PdfBrush brush = textBrushes[LineSettings.cancelEnabled];
			PdfFont[] footerFonts = lineFonts[LineSettings.lineID];
			// The logo is 72 points wide with a 25-point right margin; on a 612-point-wide page it
			// starts at 515.
			double logoLeft = page.Width - 25.0 - 72.0;
			VectorResolver generatedLabel = new VectorResolver(WindowSite.FormatMenuItem(71405), footerFonts, brush, page.Width, 0.0, true);
			// The generated label sits 5 points left of the logo, right-aligned against it by its
			// measured width.
			double generatedLeft = logoLeft - generatedLabel.Width - 5.0;
			double textTop = page.Height - 50.0 + Enumerable.First(CustomUtils.Reduce(50.0, new double[] { CustomUtils.GetFontHeight(footerFonts, generatedLabel.Height) }));
			double logoTop = page.Height - 50.0 + Enumerable.First(CustomUtils.Reduce(50.0, new double[] { 18.4 }));
			PdfBrush backgroundBrush = backgroundBrushes[LineSettings.cancelEnabled];
			page.Graphics.DrawRectangle(backgroundBrush, 0.0, page.Height - 50.0, page.Width, 50.0);
			string format = WindowSite.FormatMenuItem(71430);
			// Pre-incremented, so a new instance labels its first closed page 1.
			int number = ++pageNumber;
			VectorResolver pageLabel = new VectorResolver(string.Format(format, number, versionLabel), footerFonts, brush, page.Width, 0.0, true);
			pageLabel.CloseComponent(page, 25.0, textTop);
			page.Graphics.DrawImage(getFooterImage(), logoLeft, logoTop, 72.0, 18.4);
			generatedLabel.CloseComponent(page, generatedLeft, textTop);
		}

		/// <summary>
		/// Returns null when the item was placed and true when it could not be. For example, with
		/// page height 792 and topMargin 75, available is 717; parts of 300 and 500 points do not
		/// fit, so if the 300 is attached, the last part is split to 417 points for this page and
		/// the rest continues on new pages.
		/// </summary>
		protected virtual bool? ExtractDeployment(List<MemoryHelper> pages, A item, double interval, double top, bool retried)
		{
			MemoryHelper part = null;
			double available = JoinMemory();
			IEnumerable<MemoryHelper> attached = pages.Where(page => !page.CanBeDisplayedAlone);
			MemoryHelper last = Enumerable.Last(pages);
			double attachedHeight = attached.Sum(page => page.Height);
			if (pages.Sum(page => page.Height) <= available)
			{
				SelectSolution(item, interval, top, pages, lastPage: true, includeTimeStamp: true);
			}
			else
			{
				// Splitting is abandoned when the attached parts alone fill the space, the last
				// part cannot split, or no piece fits the remaining space.
				if (attachedHeight >= available || !last.ExitGroup || (part = last.ViewMenu(available - attachedHeight)) == null)
				{
					// Retries once on a fresh page, where topMargin is reset to 75; a second
					// failure is reported rather than recursing again.
					if (!retried)
					{
						ExtractPlugin();
						return ExtractDeployment(pages, item, interval, top, retried: true);
					}
					return CheckPage();
				}
				// The attached parts stay together with the first piece of the split part on the
				// current page.
				SelectSolution(item, interval, top, attached.Concat(new MemoryHelper[1] { part }).ToList(), lastPage: true, includeTimeStamp: false);
				ExtractPlugin();
				// available is recomputed from the current topMargin on each pass, and the loop
				// stops once the remaining height of the last part fits.
				while (last.Height > (available = JoinMemory()))
				{
					part = last.ViewMenu(available);
					if (part == null)
					{
						return CheckPage();
					}
					// ViewMenu reduces last.Height, so the timestamp goes only with the piece that
					// leaves nothing behind.
					SelectSolution(item, interval, top, new MemoryHelper[1] { part }.ToList(), lastPage: false, includeTimeStamp: last.Height == 0.0);
				}
				if (last.Height > 0.0)
				{
					SelectSolution(item, interval, top, new MemoryHelper[1] { last }.ToList(), lastPage: false, includeTimeStamp: true);
				}
			}
			return null;
		}

		protected virtual double JoinMemory()
		{
			// Remaining vertical space on the open page, measured from topMargin to the bottom
			// edge without subtracting the 50-point footer.
			return page.Height - topMargin;
		}

		private VectorList FormatAction(VectorList last, A item)
		{
			if (ReduceGroup(item))
			{
				last.variableHandle = last.variableHandle || item.deleted;
			}
			return last;
		}
	}
}
