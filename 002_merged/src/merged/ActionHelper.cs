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
    /// Abstract base that turns items into PDF files, one file per group produced by DisposeMemory;
    /// subclasses render items and choose output paths through the abstract members, while this
    /// class manages pages, the 75-unit top band, the 50-unit footer and the splitting of content
    /// across pages.
    /// </summary>
    public abstract class ActionHelper<A> where A : OptionsType, OptionsResolver
    {
        /// <summary>
        /// Keys for the three style dictionaries below; not every key is present in every
        /// dictionary (Text6 has no fonts, Box has no brushes), so looking up a missing pair throws
        /// KeyNotFoundException.
        /// </summary>
        protected enum MenuItemType
        {
            Text1 = 0,
            Text2 = 1,
            Text3 = 2,
            Text4 = 3,
            Background1 = 4,
            Background2 = 5,
            Background3 = 6,
            Text5 = 7,
            Box = 8,
            Text6 = 9,
            Text7 = 10
        }

        /// <summary>
        /// Font arrays per key, built in the constructor from the loaded regular or bold font
        /// sources at the given size.
        /// </summary>
        protected Dictionary<MenuItemType, PdfFont[]> userDataHandle;
        /// <summary>
        /// Brushes used as text colours, for example for the footer text in OpenServer.
        /// </summary>
        protected Dictionary<MenuItemType, PdfBrush> childOutput;
        /// <summary>
        /// Brushes used as rectangle fills, for example the top band and footer background.
        /// </summary>
        protected Dictionary<MenuItemType, PdfBrush> idHandle;

        protected static double managerAvailable;
        protected static double outputEnabled;
        protected static double rootAddress;
        protected static double userDataLength;
        protected static double parentReason;
        protected static double queryHandle;

        /// <summary>
        /// Read once by the static constructor and shared by every instance of the same closed
        /// generic type; it fills the second placeholder of the footer text.
        /// </summary>
        private static readonly string platformText;

        static ActionHelper()
        {
            platformText = ((AssistantToken)DeviceToken.aku.platform).ConnectLine;
        }

        /// <summary>
        /// Runs inside a log scope so SaveStore can report failures, writes one PDF per group and
        /// passes each resulting path to onFileCreated as soon as it is written; the finally block
        /// clears activeLog even when a group throws.
        /// </summary>
        public virtual void DisableGroup(IEnumerable<A> items, string target, Action<string> onFileCreated)
        {
            try
            {
                using (activeLog = DialogQueue.FormatMenuItem(MemoryDesigner.PublishResource(71635)))
                {
                    foreach (var group in DisposeMemory(items))
                    {
                        onFileCreated(ResolvePane(group, target));
                    }
                }
            }
            finally
            {
                activeLog = null;
            }
        }

        /// <summary>
        /// Resets the per-document state, opens the first page, writes every item through
        /// BatchBuildStream and finishes the last page before EndSave closes the stream.
        /// </summary>
        public virtual string ResolvePane(IEnumerable<A> items, string target)
        {
            firstHandler = target;
            lockMap = false;
            currentId = 0;
            fontAvailable = new PdfFixedDocument();
            CloneOutline();
            // childId holds the number of items in this document, set before any item is rendered.
            childId = items.Count();
            string path;
            path = ListTextFile();
            using (var stream = new System.IO.FileStream(path, FileMode.Create, FileAccess.Write))
            {
                fontAvailable.BeginSave(stream);
                // ListForm runs for each item in order; lockMap becomes true if any item it
                // accepted has its deleted flag set.
                lockMap = items.Aggregate(new DeletionState(), BatchBuildStream).AnyDeleted;
                PublishGroup();
                fontAvailable.EndSave();
            }
            // ListTextFile is called a second time now that lockMap is true, and the written file
            // is moved to whatever path it returns.
            if (lockMap)
            {
                string newPath;
                newPath = ListTextFile();
                File.Move(path, newPath);
                path = newPath;
            }
            fontAvailable = null;
            valuesLength = null;
            return path;
        }

        /// <summary>
        /// Reports a resource-based error to the log when one is open (only during DisableGroup)
        /// and returns true, which RegisterDisk passes on as its failure result.
        /// </summary>
        protected virtual bool SaveStore()
        {
            var error = new Exception(MemoryDesigner.PublishResource(71664));
            if (activeLog != null)
            {
                activeLog.FormatMenuItem(error, DialogQueue.MenuItemList.versionInstance);
            }
            return true;
        }

        /// <summary>
        /// Closes the current page, if any, and opens a new one with the vertical position reset to
        /// 75, just below the band ResolveProject draws.
        /// </summary>
        protected virtual void CloneOutline()
        {
            PublishGroup();
            previousFont = 75;
            valuesLength = fontAvailable.Pages.Add();
        }

        /// <summary>
        /// Does nothing when no page is open, so calling it twice is harmless; otherwise draws the
        /// band and footer before the graphics are compressed and the page is saved, then clears
        /// the current page.
        /// </summary>
        protected virtual void PublishGroup()
        {
            if (valuesLength == null)
            {
                return;
            }
            ResolveProject();
            OpenServer();
            valuesLength.Graphics.CompressAndClose();
            valuesLength.Save();
            valuesLength = null;
        }

        /// <summary>
        /// Fills a 75-unit strip across the top of the page with the Text6 fill brush.
        /// </summary>
        protected virtual void ResolveProject()
        {
            var brush = idHandle[MenuItemType.Text6];
            valuesLength.Graphics.DrawRectangle(brush, 0, 0, valuesLength.Width, 75);
        }

        /// <summary>
        /// Draws the footer in the bottom 50 units of the page: a numbered page text at x 25, and
        /// the logo with a caption on the right. For a page width of 612, logoLeft = 612 - 25 -
        /// 77.28 = 509.72, and the caption ends 5 units left of that.
        /// </summary>
        protected virtual void OpenServer()
        {
            var brush = childOutput[MenuItemType.Text6];
            var fonts = userDataHandle[MenuItemType.Box];

            var logoLeft = valuesLength.Width - 25 - 77.28;
            var caption = new VectorResolver(MemoryDesigner.PublishResource(71832), fonts, brush, valuesLength.Width, 0, true, null, false);
            var captionLeft = logoLeft - caption.Width - 5;
            // Vertical offsets inside the footer band come from CustomUtils.Reduce, using the
            // caption font height for the text and 16 for the logo.
            var textTop = valuesLength.Height - 50 + CustomUtils.Reduce(50, new double[] { CustomUtils.GetFontHeight(fonts, caption.Height) }).First();
            var logoTop = valuesLength.Height - 50 + CustomUtils.Reduce(50, new double[] { 16 }).First();

            var background = idHandle[MenuItemType.Text6];
            valuesLength.Graphics.DrawRectangle(background, 0, valuesLength.Height - 50, valuesLength.Width, 50);

            var format = MemoryDesigner.PublishResource(71857);
            // Incremented before formatting, so the first page of each document shows 1.
            currentId++;
            var pageText = new VectorResolver(string.Format(format, currentId, platformText), fonts, brush, valuesLength.Width, 0, true, null, false);
            pageText.CloseComponent(valuesLength, 25, textTop);

            valuesLength.Graphics.DrawImage(dataList(), logoLeft, logoTop, 77.28, 16);
            caption.CloseComponent(valuesLength, captionLeft, textTop);
        }

        /// <summary>
        /// Places an item's blocks and returns null when they were drawn, or SaveStore's result
        /// when they cannot fit. The SplitCommand flags mark whether a call draws the item's first
        /// piece and whether it draws its last piece.
        /// </summary>
        protected virtual bool? RegisterDisk(List<MemoryHelper> blocks, A item, double posX, double posY, bool retried)
        {
            MemoryHelper part = null;
            var available = IncreaseAssistant();
            var dependents = blocks.Where(r => !r.CanBeDisplayedAlone);
            var last = blocks.Last();
            var dependentHeight = dependents.Sum(r => r.Height);
            // All blocks fit in the space left on the page, so they are drawn in a single call.
            if (blocks.Sum(r => r.Height) <= available)
            {
                SplitCommand(item, posX, posY, blocks, true, true);
                return default(bool?);
            }
            // When the blocks that cannot stand alone fit and the last block can be split, the
            // piece of the last block that fills the rest of the page is drawn with them. For
            // example, with 500 available, a 100-unit dependent block and a 600-unit last block,
            // ViewMenu(400) supplies that piece.
            if (dependentHeight < available && last.ExitGroup && (part = last.ViewMenu(available - dependentHeight)) != null)
            {
                SplitCommand(item, posX, posY, dependents.Concat(new[] { part }).ToList(), true, false);
                CloneOutline();
                // The loop relies on ViewMenu reducing last.Height; a height of 0 after a cut
                // marks that piece as the final one.
                while (last.Height > (available = IncreaseAssistant()))
                {
                    part = last.ViewMenu(available);
                    if (part == null)
                    {
                        return SaveStore();
                    }
                    SplitCommand(item, posX, posY, new List<MemoryHelper> { part }, false, last.Height == 0);
                }
                if (last.Height > 0)
                {
                    SplitCommand(item, posX, posY, new List<MemoryHelper> { last }, false, true);
                }
            } else
            {
                // retried limits this to one extra attempt on a fresh page; a second failure is
                // reported through SaveStore.
                if (!retried)
                {
                    CloneOutline();
                    return RegisterDisk(blocks, item, posX, posY, true);
                }
                return SaveStore();
            }

            return default(bool?);
        }

        /// <summary>
        /// Space left on the current page: page height minus the vertical position, for example 792
        /// - 75 = 717 on a fresh page.
        /// </summary>
        protected virtual double IncreaseAssistant()
        {
            return valuesLength.Height - previousFont;
        }

        /// <summary>
        /// Cached logo image, decoded on the first call to optionsInitialized.
        /// </summary>
        protected PdfImage idToken;
        protected Func<PdfImage> optionsInitialized;

        /// <summary>
        /// Called once per item while the document is written; only items for which it returns true
        /// count toward the deleted check.
        /// </summary>
        protected abstract bool ListForm(A p0);

        protected abstract void SplitCommand(A p0, double p1, double p2, List<MemoryHelper> p3, bool p4, bool p5);

        /// <summary>
        /// Supplies the output path; ResolvePane calls it again when a deleted item was included.
        /// </summary>
        protected abstract string ListTextFile();

        /// <summary>
        /// Splits the items into groups, each written as its own PDF.
        /// </summary>
        protected abstract IEnumerable<IEnumerable<A>> DisposeMemory(IEnumerable<A> p0);

        protected abstract List<MemoryHelper> OrderReference(A p0);

        /// <summary>
        /// Cached footer image, decoded on the first call to dataList, which OpenServer uses for
        /// each page.
        /// </summary>
        protected PdfImage logInstance;
        protected Func<PdfImage> dataList;
        /// <summary>
        /// Aggregate step that calls ListForm for every item and ORs the deleted flag of each
        /// accepted item into AnyDeleted.
        /// </summary>
        private ActionHelper<A>.DeletionState BatchBuildStream(ActionHelper<A>.DeletionState state, A item)
        {
            if (ListForm(item))
            {
                var x = state;
                x.AnyDeleted = state.AnyDeleted || item.deleted;
                return x;
            }
            return state;
        }

        /// <summary>
        /// Document being written; set only during ResolvePane.
        /// </summary>
        protected PdfFixedDocument fontAvailable;
        /// <summary>
        /// Page being drawn; null before the first page and after each page is saved.
        /// </summary>
        protected PdfPage valuesLength;

        /// <summary>
        /// Loads size-14 regular and bold font sources, keeps the first of each as a TrueType font,
        /// and builds the style dictionaries. The image byte arrays are captured by the local
        /// functions, so they are decoded only when first requested.
        /// </summary>
        protected ActionHelper(byte[] logoImage, byte[] footerImage, TextFileEventArgs[] fontSources)
        {
            var regular = DirectoryToken.IncreaseFile(14, fontSources, false, false);
            var bold = DirectoryToken.IncreaseFile(14, fontSources, true, false);
            previousWindow = new PdfUnicodeTrueTypeFont(regular[0], 14);
            propStoreDisposed = new PdfUnicodeTrueTypeFont(bold[0], 14);

            this.userDataHandle = new Dictionary<MenuItemType, PdfFont[]>
            {
                { MenuItemType.Text1, DirectoryToken.PublishResource(10, regular) },
                { MenuItemType.Text2, DirectoryToken.PublishResource(10, regular) },
                { MenuItemType.Text3, DirectoryToken.PublishResource(10, regular) },
                { MenuItemType.Text4, DirectoryToken.PublishResource(10, regular) },
                { MenuItemType.Background1, DirectoryToken.PublishResource(10, regular) },
                { MenuItemType.Background2, DirectoryToken.PublishResource(11, bold) },
                { MenuItemType.Background3, DirectoryToken.PublishResource(10, bold) },
                { MenuItemType.Text5, DirectoryToken.PublishResource(15, regular) },
                { MenuItemType.Box, DirectoryToken.PublishResource(9, regular) },
                { MenuItemType.Text7, DirectoryToken.PublishResource(10, regular) },
            };
            this.childOutput = new Dictionary<MenuItemType, PdfBrush>
            {
                { MenuItemType.Text2, new PdfBrush(PdfRgbColor.White) },
                { MenuItemType.Text1, new PdfBrush(PdfRgbColor.White) },
                { MenuItemType.Text3, new PdfBrush(PdfRgbColor.Black) },
                { MenuItemType.Text4, new PdfBrush(PdfRgbColor.White) },
                { MenuItemType.Background1, new PdfBrush(new PdfRgbColor(129, 130, 134)) },
                { MenuItemType.Text6, new PdfBrush(new PdfRgbColor(160, 164, 167)) },
            };
            this.idHandle = new Dictionary<MenuItemType, PdfBrush>
            {
                { MenuItemType.Text1, new PdfBrush(new PdfRgbColor(76, 230, 66)) },
                { MenuItemType.Text2, new PdfBrush(new PdfRgbColor(74, 160, 251)) },
                { MenuItemType.Text3, new PdfBrush(new PdfRgbColor(229, 229, 234)) },
                { MenuItemType.Text4, new PdfBrush(new PdfRgbColor(229, 0, 56)) },
                { MenuItemType.Text6, new PdfBrush(new PdfRgbColor(247, 248, 250)) },
            };

            optionsInitialized = QuoteBookmark;
            dataList = DeleteBitmap;

            // Returns the cached logo, decoding it from logoImage on the first call.
            PdfImage QuoteBookmark()
            {
                if (idToken != null)
                {
                    return idToken;
                }
                using (var stream = new MemoryStream(logoImage))
                {
                    idToken = new PdfPngImage(stream);
                    return idToken;
                }
            }

            // Returns the cached footer image, decoding it from footerImage on the first call.
            PdfImage DeleteBitmap()
            {
                if (logInstance != null)
                {
                    return logInstance;
                }
                using (var stream = new MemoryStream(footerImage))
                {
                    logInstance = new PdfPngImage(stream);
                    return logInstance;
                }
            }
        }
        /// <summary>
        /// Vertical position on the current page; CloneOutline resets it to 75 and
        /// IncreaseAssistant subtracts it from the page height.
        /// </summary>
        protected double previousFont;

        protected PdfUnicodeTrueTypeFont previousWindow;
        protected PdfUnicodeTrueTypeFont propStoreDisposed;
        /// <summary>
        /// Page counter for the current document; ResolvePane resets it to 0 and each footer
        /// increments it.
        /// </summary>
        protected int currentId;
        protected int childId;
        /// <summary>
        /// Open log scope; non-null only while DisableGroup runs.
        /// </summary>
        protected DialogQueue.DriveDesigner activeLog;
        protected bool lockMap;
        protected string firstHandler;
        /// <summary>
        /// Accumulator threaded through Aggregate in ResolvePane.
        /// </summary>
        private sealed class DeletionState
        {
            public bool AnyDeleted;
        }

    }
}
