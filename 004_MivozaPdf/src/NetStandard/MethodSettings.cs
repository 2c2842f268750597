/*
 * Converts points and rectangles between PDF page space and a top-left-origin space, taking the
 * page rotation into account. SaveReference and LoadAction are exact inverses for rotations of 0,
 * ±90, ±180 and ±270, and DeleteQueue and HideStream apply them to rectangles. The same file
 * embeds subset font programs held as user data in resource dictionaries and recurses into form
 * XObjects. It also merges two resource dictionaries and looks up page attributes inherited
 * through /Parent links.
 */
using System;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
    internal class MethodSettings
    {
        public MethodSettings()
        {
        }

        /// <summary>
        /// The CropBox is used when the page has one, otherwise the MediaBox. The input point is
        /// copied first because the overload below changes the point it is given.
        /// </summary>
        internal static PdfPoint SaveReference(PdfPoint point, PdfPage page)
        {
            PdfStandardRectangle box = page.CropBox;
            if (box == null)
                box = page.MediaBox;
            PdfPoint result = new PdfPoint(point.m_x, point.m_y);
            SaveReference(result, box.LLX, box.LLY, box.URX, box.URY, page.Rotation);
            return result;
        }

        /// <summary>
        /// For rotation 0 with box 0,0,612,792, the point (100,700) becomes (100,92). A rotation
        /// not listed leaves the point at (0,0).
        /// </summary>
        internal static void SaveReference(PdfPoint point, double left, double bottom, double right, double top, int rotation)
        {
            double x = 0d;
            double y = 0d;
            switch (rotation)
            {
                case 0:
                    x = point.m_x - left;
                    y = top - point.m_y;
                    break;
                case 90:
                case -270:
                    x = point.m_y - bottom;
                    y = point.m_x - left;
                    break;
                case 180:
                case -180:
                    x = right - point.m_x;
                    y = point.m_y - bottom;
                    break;
                case 270:
                case -90:
                    x = top - point.m_y;
                    y = right - point.m_x;
                    break;
            }
            point.m_x = x;
            point.m_y = y;
        }
        internal static PdfPoint LoadAction(PdfPoint point, PdfPage page)
        {
            PdfStandardRectangle box = page.CropBox;
            if (box == null)
                box = page.MediaBox;
            double left = box.LLX;
            double bottom = box.LLY;
            double right = box.URX;
            double top = box.URY;
            int rotation = page.Rotation;
            return LoadAction(point, left, bottom, right, top, rotation);
        }

        /// <summary>
        /// This reverses SaveReference: with box 0,0,612,792 and rotation 0, (100,92) gives back
        /// (100,700). It returns a new point and does not change its input.
        /// </summary>
        internal static PdfPoint LoadAction(PdfPoint point, double left, double bottom, double right, double top, int rotation)
        {
            double x = 0d;
            double y = 0d;
            switch (rotation)
            {
                case 0:
                    x = left + point.X;
                    y = top - point.Y;
                    break;
                case 90:
                case -270:
                    x = left + point.Y;
                    y = bottom + point.X;
                    break;
                case 180:
                case -180:
                    x = right - point.X;
                    y = bottom + point.Y;
                    break;
                case 270:
                case -90:
                    x = right - point.Y;
                    y = top - point.X;
                    break;
            }
            return new PdfPoint(x, y);
        }
        internal static PdfVisualRectangle DeleteQueue(PdfStandardRectangle rectangle, PdfPage page)
        {
            PdfPoint lowerLeft = SaveReference(rectangle.LL, page);
            PdfPoint upperRight = SaveReference(rectangle.UR, page);
            // Rotation can swap which corner ends up smaller, so min and abs rebuild a rectangle
            // with positive size.
            double l = Math.Min(lowerLeft.X, upperRight.X);
            double top = Math.Min(lowerLeft.Y, upperRight.Y);
            double width = Math.Abs(upperRight.X - lowerLeft.X);
            double height = Math.Abs(upperRight.Y - lowerLeft.Y);
            return new PdfVisualRectangle(l, top, width, height);
        }

        /// <summary>
        /// Corners are converted back one at a time and passed in the order they come out; any
        /// reordering is left to the PdfStandardRectangle constructor.
        /// </summary>
        internal static PdfStandardRectangle HideStream(PdfVisualRectangle rectangle, PdfPage page)
        {
            PdfPoint topLeft = LoadAction(new PdfPoint(rectangle.Left, rectangle.Top), page);
            PdfPoint bottomRight = LoadAction(new PdfPoint(rectangle.Left + rectangle.Width, rectangle.Top + rectangle.Height), page);
            return new PdfStandardRectangle(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y);
        }
        internal static void OpenPane(PdfCosDictionary resources)
        {
            // The marker is set before any recursion, so a form whose resources lead back to this
            // dictionary returns at once instead of looping.
            if (resources["/SubsetInProgress"] != null)
                return;
            resources["/SubsetInProgress"] = new PdfCosBoolean(true);
            PdfCosDictionary fonts = resources[PdfNames.Font] as PdfCosDictionary;
            PdfCosDictionary xObjects;
            if (fonts != null)
            {
                foreach (string key in fonts.Keys)
                {
                    PdfCosName fontName = PdfNames.GetMatchingName(key);
                    PdfCosDictionary font = fonts[fontName] as PdfCosDictionary;
                    if (font != null)
                    {
                        // Only fonts that carry a SymbolList under the user-data key are
                        // processed; the others are left untouched.
                        SymbolList fontData = font[DeploymentContext.userDataSet] as SymbolList;
                        if (fontData != null)
                        {
                            PackageLoader fontProgram = fontData.DeploySymbol as PackageLoader;
                            // An /Identity-H font gets a /ToUnicode entry built by the font
                            // program.
                            if (font.ExtractRegistry("/Encoding", "") == "/Identity-H")
                            {
                                font["/ToUnicode"] = fontProgram.ReplaceActivity();
                            }
                            PdfBlockStream fontFile = fontProgram.FreeDisk();
                            bool keepSubsetTag = fontProgram.ListForm;
                            PdfBlockStream cidSet = fontProgram.CloneToolbar;
                            string baseFont = font.ExtractRegistry("/BaseFont", "");
                            if (!keepSubsetTag)
                            {
                                // When ListForm is false, an 8-character prefix is cut from a name
                                // that contains '+'. For example "/ABCDEF+Arial" becomes "/Arial".
                                if (baseFont.IndexOf("+") != -1)
                                {
                                    baseFont = "/" + baseFont.Substring(8);
                                    font[PdfNames.BaseFont] = new PdfCosName(baseFont);
                                }
                            }
                            PdfCosDictionary descriptor = font[PdfNames.FontDescriptor] as PdfCosDictionary;
                            // A font with no descriptor of its own uses the one on its first
                            // descendant font. From here on, font refers to that descendant.
                            if (descriptor == null)
                            {
                                PdfCosArray descendants = font[PdfNames.DescendantFonts] as PdfCosArray;
                                if (descendants != null)
                                {
                                    font = descendants[0] as PdfCosDictionary;
                                    if (font != null)
                                    {
                                        descriptor = font[PdfNames.FontDescriptor] as PdfCosDictionary;
                                    }
                                }
                            }
                            if (descriptor != null)
                            {
                                descriptor[PdfNames.FontName] = new PdfCosName(baseFont);
                                PdfCosStream fontFileStream = new PdfCosStream();
                                fontFileStream.InternalStream = FileTree.ShowControl(fontFile);
                                fontFileStream[PdfNames.Filter] = PdfNames.FlateDecode;
                                // Length1 records the size of the font data before it goes through
                                // FileTree.ShowControl.
                                fontFileStream[PdfNames.Length1] = new PdfCosNumber(fontFile.Length);
                                descriptor[PdfNames.FontFile2] = fontFileStream;
                                if (cidSet != null)
                                {
                                    PdfCosStream cidSetStream = new PdfCosStream();
                                    cidSetStream.InternalStream = FileTree.ShowControl(cidSet);
                                    cidSetStream[PdfNames.Filter] = PdfNames.FlateDecode;
                                    descriptor[PdfNames.CIDSet] = cidSetStream;
                                }
                            }
                            // The user data is cleared, so a second pass over these resources
                            // skips this font.
                            font[DeploymentContext.userDataSet] = null;
                        }
                    }
                }
            }
            // Form XObjects have their own resources, so fonts used inside forms are embedded as
            // well.
            xObjects = resources[PdfNames.XObject] as PdfCosDictionary;
            if (xObjects != null)
            {
                string[] keys = xObjects.Keys;
                PdfCosName xObjectName = null;
                for (int i = 0; i < keys.Length; i++)
                {
                    xObjectName = PdfNames.GetMatchingName(keys[i]);
                    PdfCosDictionary xObject = xObjects[xObjectName] as PdfCosDictionary;
                    if (xObject != null)
                    {
                        if (xObject.ExtractRegistry("/Subtype", "") == "/Form")
                        {
                            PdfCosDictionary formResources = xObject[PdfNames.Resources] as PdfCosDictionary;
                            if (formResources != null)
                            {
                                OpenPane(formResources);
                            }
                        }
                    }
                }
            }
            resources.NavigateMenu("/SubsetInProgress");
            resources.ViewMemory = false;
        }


        /// <summary>
        /// The seven resource categories are copied from first and then from second. Same-named
        /// entries from second therefore replace those from first. Either argument may be null.
        /// </summary>
        internal static PdfCosDictionary ExtractDomain(PdfCosDictionary first, PdfCosDictionary second)
        {
            PdfCosDictionary merged = new PdfCosDictionary();
            ExtractDomain("/Font", merged, first);
            ExtractDomain("/XObject", merged, first);
            ExtractDomain("/ExtGState", merged, first);
            ExtractDomain("/Shading", merged, first);
            ExtractDomain("/Pattern", merged, first);
            ExtractDomain("/Properties", merged, first);
            ExtractDomain("/ColorSpace", merged, first);
            ExtractDomain("/Font", merged, second);
            ExtractDomain("/XObject", merged, second);
            ExtractDomain("/ExtGState", merged, second);
            ExtractDomain("/Shading", merged, second);
            ExtractDomain("/Pattern", merged, second);
            ExtractDomain("/Properties", merged, second);
            ExtractDomain("/ColorSpace", merged, second);
            // The merged result always gets this fixed /ProcSet, no matter what the inputs
            // contained.
            PdfCosArray procSet = new PdfCosArray();
            procSet.Add(new PdfCosName("/Pdf"));
            procSet.Add(new PdfCosName("/Text"));
            procSet.Add(new PdfCosName("/ImageB"));
            procSet.Add(new PdfCosName("/ImageC"));
            merged["/ProcSet"] = procSet;
            return merged;
        }

        /// <summary>
        /// A category dictionary is created in the target only when the source has that key.
        /// Entries are then assigned one key at a time into it.
        /// </summary>
        private static void ExtractDomain(string key, PdfCosDictionary target, PdfCosDictionary source)
        {
            if (source == null || source[key] == null)
                return;
            PdfCosName name = PdfNames.GetMatchingName(key);
            PdfCosDictionary targetEntries = target[name] as PdfCosDictionary;
            if (targetEntries == null)
            {
                targetEntries = new PdfCosDictionary();
                target[key] = targetEntries;
            }
            source = source[name] as PdfCosDictionary;
            if (source != null)
            {
                foreach (string entryKey in source.Keys)
                {
                    targetEntries[entryKey] = source[entryKey];
                }
            }
        }

        /// <summary>
        /// Looks up name in the dictionary itself and then up its /Parent chain, returning the
        /// first value found or null.
        /// </summary>
        internal static PdfCosObject DeployContext(PdfCosDictionary dictionary, PdfCosName name)
        {
            PdfCosDictionary parent = null;
            PdfCosObject value = dictionary[name];
            if (value == null)
            {
                parent = dictionary[PdfNames.Parent] as PdfCosDictionary;
                while (parent != null)
                {
                    value = parent[name];
                    if (value != null)
                    {
                        break;
                    }
                    PdfCosDictionary next = parent[PdfNames.Parent] as PdfCosDictionary;
                    // A parent that points back to itself ends the search with null.
                    if (next == parent)
                    {
                        value = null;
                        break;
                    }
                    else
                        parent = next;
                }
            }
            return value;
        }
    }
}
