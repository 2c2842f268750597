/*
 * Converts positions between PDF user space and a top-left page-view space that honours the page's
 * crop box (or media box) and its /Rotate value. Besides that, it finishes OpenType fonts in
 * resource dictionaries, merges resource dictionaries and resolves page attributes inherited
 * through /Parent. GenerateEmulator and CheckActivator invert each other for every listed
 * rotation, and the two rectangle methods build on them. SearchBuilder recurses from page
 * resources into form XObjects, sharing one visited map across the walk, and DisposePane reads the
 * page box through RemoveIcon's inherited lookup.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
    internal class MenuInvoker
    {
        internal static PdfPoint GenerateEmulator(PdfPoint point, PdfPage page)
        {
            // Falls back to the media box when no crop box is set. The point is copied so that the
            // caller's instance stays unchanged.
            PdfStandardRectangle cropBox = page.CropBox;
            if (cropBox == null)
            {
                cropBox = page.MediaBox;
            }

            var transformed = new PdfPoint(point.m_x, point.m_y);

            GenerateEmulator(transformed, cropBox.LLX, cropBox.LLY, cropBox.URX, cropBox.URY, page.Rotation);
            return transformed;
        }

        internal static void GenerateEmulator(PdfPoint point, double left, double bottom,
            double right,
            double top,
            int rotation)
        {
            double x = 0;
            double y = 0;

            // Each case moves the origin to a corner of the box and flips or swaps the axes:
            // rotation 0 with box 0 0 612 792 maps (100, 700) to (100, 92). Negative angles reuse
            // their positive equivalents (-270 as 90, -180 as 180, -90 as 270). Any other value,
            // such as 45 or 360, leaves x and y at 0.
            switch (rotation)
            {
                case 0:
                    x = point.m_x - left;
                    y = top - point.m_y;
                    break;
                case 90:
                    x = point.m_y - bottom;
                    y = point.m_x - left;
                    break;
                case 180:
                    x = right - point.m_x;
                    y = point.m_y - bottom;
                    break;
                case -270:
                    x = point.m_y - bottom;
                    y = point.m_x - left;
                    break;
                case 270:
                    x = top - point.m_y;
                    y = right - point.m_x;
                    break;
                case -180:
                    x = right - point.m_x;
                    y = point.m_y - bottom;
                    break;
                case -90:
                    x = top - point.m_y;
                    y = right - point.m_x;
                    break;
            }

            // The result is written back into the given point, not returned.
            point.m_x = x;
            point.m_y = y;
        }

        internal static PdfPoint CheckActivator(PdfPoint point, PdfPage page)
        {
            // Uses the same crop-box-then-media-box choice as the forward conversion, so the two
            // round-trip.
            PdfStandardRectangle cropBox = page.CropBox;
            if (cropBox == null)
            {
                cropBox = page.MediaBox;
            }

            double mediaBoxLeft = cropBox.LLX;
            double mediaBoxBottom = cropBox.LLY;
            double mediaBoxRight = cropBox.URX;
            double mediaBoxTop = cropBox.URY;

            var rotation = page.Rotation;
            return CheckActivator(point, mediaBoxLeft, mediaBoxBottom, mediaBoxRight, mediaBoxTop, rotation);
        }

        internal static PdfPoint CheckActivator(PdfPoint point, double left, double bottom,
            double right, double top, int rotation)
        {
            double x = 0;
            double y = 0;

            // Reverses the forward mapping case by case: rotation 0 with box 0 0 612 792 maps
            // (100, 92) back to (100, 700). Unlisted rotations again give (0, 0).
            switch (rotation)
            {
                case 0:
                    x = left + point.X;
                    y = top - point.Y;
                    break;
                case 90:
                    x = left + point.Y;
                    y = bottom + point.X;
                    break;
                case 180:
                    x = right - point.X;
                    y = bottom + point.Y;
                    break;
                case -270:
                    x = left + point.Y;
                    y = bottom + point.X;
                    break;
                case 270:
                    x = right - point.Y;
                    y = top - point.X;
                    break;
                case -180:
                    x = right - point.X;
                    y = bottom + point.Y;
                    break;
                case -90:
                    x = right - point.Y;
                    y = top - point.X;
                    break;
            }

            return new PdfPoint(x, y);
        }

        internal static PdfVisualRectangle ReduceTreeNode(PdfStandardRectangle rectangle, PdfPage page)
        {
            PdfPoint ll = GenerateEmulator(rectangle.LL, page);
            PdfPoint ur = GenerateEmulator(rectangle.UR, page);

            // Rotation can swap which converted corner is left or top, so the rectangle is rebuilt
            // from the minimum coordinates and absolute extents.
            double left = System.Math.Min(ll.X, ur.X);
            double translateY = System.Math.Min(ll.Y, ur.Y);
            double width = System.Math.Abs(ur.X - ll.X);
            double height = System.Math.Abs(ur.Y - ll.Y);

            return new PdfVisualRectangle(left, translateY, width, height);
        }

        internal static PdfStandardRectangle BatchBuildConnection(PdfVisualRectangle rectangle, PdfPage page)
        {
            // The view rectangle's (Left, Top) corner and its opposite corner are mapped back to
            // PDF space and passed as the two corners in that order, without reordering.
            var lowerLeft = CheckActivator(new PdfPoint(rectangle.Left, rectangle.Top), page);
            var upperRight = CheckActivator(new PdfPoint(rectangle.Left + rectangle.Width, rectangle.Top + rectangle.Height),
                page);
            return new PdfStandardRectangle(lowerLeft.X, lowerLeft.Y, upperRight.X, upperRight.Y);
        }

        internal static void SearchBuilder(PdfCosDictionary resources, Dictionary<PdfCosDictionary, PdfCosDictionary> visited)
        {
            // The visited map keeps a shared resource dictionary from being processed twice. It
            // also ends recursion when form resources lead back to a dictionary already seen.
            if (visited.ContainsKey(resources))
                return;
            visited[resources] = resources;

            PdfCosDictionary fonts = resources[PdfNames.Font] as PdfCosDictionary;
            if (fonts != null)
            {
                foreach (string item in fonts.Keys)
                {
                    PdfCosName fontName = PdfNames.GetMatchingName(item);
                    PdfCosDictionary font = fonts[fontName] as PdfCosDictionary;

                    if (font != null)
                    {
                        // Only fonts that hold a MenuItemResolver under StubQueue.firstName are
                        // handled; other font dictionaries are left as they are.
                        MenuItemResolver fontHolder = font[StubQueue.firstName] as MenuItemResolver;

                        if (fontHolder != null)
                        {
                            OtfFont otfFont = fontHolder.BatchBuildWindow as OtfFont;

                            // Identity-H fonts get a /ToUnicode CMap generated from the OpenType
                            // font.
                            if (font.ExtractRegistry("/Encoding", "") == "/Identity-H")
                            {
                                font["/ToUnicode"] = otfFont.GenerateToUnicodeCMap();
                            }

                            if (otfFont.IsSubset)
                            {
                                var cidSetStream = new PdfBlockStream();
                                // For subsets, SortComponent returns the font program stream and
                                // fills cidSetStream, which is embedded below only if it received
                                // any bytes.
                                var fontStream = otfFont.SortComponent(cidSetStream);

                                bool keepFullName = otfFont.BatchBuildTemplate;

                                string baseFont = font.ExtractRegistry("/BaseFont", "");

                                if (!keepFullName)
                                {
                                    // A subset name carries a tag ahead of '+'. Substring(8) drops
                                    // the leading slash, six tag letters and the '+', so
                                    // "/ABCDEF+Name" becomes "/Name".
                                    if (baseFont.IndexOf("+") != -1)
                                    {
                                        baseFont = "/" + baseFont.Substring(8);
                                        font[PdfNames.BaseFont] = new PdfCosName(baseFont);
                                    }
                                }

                                var descriptor = font[PdfNames.FontDescriptor] as PdfCosDictionary;

                                // Composite fonts keep their descriptor on the first
                                // /DescendantFonts entry, so the lookup moves to it when the
                                // top-level font has none.
                                if (descriptor == null)
                                {
                                    var descendantFonts = font[PdfNames.DescendantFonts] as PdfCosArray;

                                    if (descendantFonts != null)
                                    {
                                        font = descendantFonts[0] as PdfCosDictionary;

                                        if (font != null)
                                        {
                                            descriptor = font[PdfNames.FontDescriptor] as PdfCosDictionary;
                                        }
                                    }
                                }

                                if (descriptor != null)
                                {
                                    descriptor[PdfNames.FontName] = new PdfCosName(baseFont);
                                    var fontFile = new PdfCosStream();
                                    fontFile.InternalStream = FileTree.ShowControl(fontStream);
                                    fontFile[PdfNames.Filter] = PdfNames.FlateDecode;
                                    // Length1 records fontStream.Length, the size of the font
                                    // program as SortComponent produced it.
                                    fontFile[PdfNames.Length1] = new PdfCosNumber(fontStream.Length);

                                    descriptor[PdfNames.FontFile2] = fontFile;

                                    if (cidSetStream.Length > 0)
                                    {
                                        var cidSet = new PdfCosStream();
                                        cidSet.InternalStream = FileTree.ShowControl(cidSetStream);
                                        cidSet[PdfNames.Filter] = PdfNames.FlateDecode;
                                        descriptor[PdfNames.CIDSet] = cidSet;
                                    }
                                }
                                font[StubQueue.firstName] = null;
                            }
                        }
                    }
                }
            }

            var xObjects = resources[PdfNames.XObject] as PdfCosDictionary;
            if (xObjects != null)
            {
                string[] keys = xObjects.Keys;
                PdfCosName name = null;
                for (int i = 0; i < keys.Length; i++)
                {
                    name = PdfNames.GetMatchingName(keys[i]);
                    PdfCosDictionary xObject = xObjects[name] as PdfCosDictionary;
                    if (xObject != null)
                    {
                        // Only form XObjects have their own resources to recurse into; images and
                        // other subtypes are skipped.
                        if (xObject.ExtractRegistry("/Subtype", "") == "/Form")
                        {
                            PdfCosDictionary formResources = xObject[PdfNames.Resources] as PdfCosDictionary;
                            if (formResources != null)
                            {
                                SearchBuilder(formResources, visited);
                            }
                        }
                    }
                }
            }

        }

        internal static PdfCosDictionary SplitMenu(PdfCosDictionary firstResources, PdfCosDictionary secondResources)
        {
            // Seven resource categories are copied from firstResources first and then from
            // secondResources, so a name present in both keeps the second one's entry. /ProcSet is
            // always set to a fixed list.
            var merged = new PdfCosDictionary();
            SplitMenu("/Font", merged, firstResources);
            SplitMenu("/XObject", merged, firstResources);
            SplitMenu("/ExtGState", merged, firstResources);
            SplitMenu("/Shading", merged, firstResources);
            SplitMenu("/Pattern", merged, firstResources);
            SplitMenu("/Properties", merged, firstResources);
            SplitMenu("/ColorSpace", merged, firstResources);

            SplitMenu("/Font", merged, secondResources);
            SplitMenu("/XObject", merged, secondResources);
            SplitMenu("/ExtGState", merged, secondResources);
            SplitMenu("/Shading", merged, secondResources);
            SplitMenu("/Pattern", merged, secondResources);
            SplitMenu("/Properties", merged, secondResources);
            SplitMenu("/ColorSpace", merged, secondResources);

            var procSet = new PdfCosArray();
            procSet.Add(new PdfCosName("/Pdf"));
            procSet.Add(new PdfCosName("/Text"));
            procSet.Add(new PdfCosName("/ImageB"));
            procSet.Add(new PdfCosName("/ImageC"));
            merged["/ProcSet"] = procSet;

            return merged;
        }

        private static void SplitMenu(string category, PdfCosDictionary target, PdfCosDictionary source)
        {
            // A null source, or one without the category, adds nothing. Otherwise the target's
            // category dictionary is created on first use and each entry is copied under its key.
            if (source == null)
                return;

            if (source[category] == null)
                return;

            var categoryName = PdfNames.GetMatchingName(category);

            var targetCategory = target[categoryName] as PdfCosDictionary;
            if (targetCategory == null)
            {
                targetCategory = new PdfCosDictionary();
                target[category] = targetCategory;
            }

            source = source[categoryName] as PdfCosDictionary;

            if (source != null)
            {
                foreach (string syncItem in source.Keys)
                {
                    targetCategory[syncItem] = source[syncItem];
                }
            }
        }

        internal static PdfCosObject RemoveIcon(PdfCosDictionary dictionary, PdfCosName key)
        {
            PdfCosDictionary parent = null;

            // Looks the key up on the dictionary itself, then on each ancestor through /Parent
            // until one has it, as with inheritable page attributes. A parent whose /Parent is
            // itself ends the search with null, and a chain that runs out also yields null.
            PdfCosObject value = dictionary[key];

            if (value == null)
            {
                parent = dictionary[PdfNames.Parent] as PdfCosDictionary;
                if (parent != null)
                {
                    while (parent != null)
                    {
                        value = parent[key];

                        if (value != null)
                            break;

                        PdfCosDictionary grandParent = parent[PdfNames.Parent] as PdfCosDictionary;

                        if (grandParent == parent)
                        {
                            value = null;
                            break;
                        }

                        parent = grandParent;
                    }
                }
            }


            return value;
        }

        internal static PdfCosArray DisposePane(PdfCosDictionary page)
        {
            // Prefers a possibly inherited /CropBox and falls back to /MediaBox. The result is
            // null when neither is an array.
            PdfCosArray box = RemoveIcon(page, PdfNames.CropBox) as PdfCosArray;

            if (box == null)
            {
                box = RemoveIcon(page, PdfNames.MediaBox) as PdfCosArray;
            }

            return box;
        }
    }
}
