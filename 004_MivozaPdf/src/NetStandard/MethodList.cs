/*
 * Static helpers that connect raw PDF dictionaries to the form-field model. They split a merged
 * field/widget dictionary into a field and its widget annotation, and resolve inherited entries
 * (/DA, /FT, /T, /AA, /DR) by walking /Parent links. ExtractDomain walks a /Kids tree and hands
 * each terminal field to ShowControl, which picks a PdfField subclass through RemoveAddin.
 * DeployContext builds a chain of parent nodes from a dotted /T, while OpenPane goes the other way
 * and produces a flattened copy with a dotted name. The class keeps no state of its own;
 * AddMethod's font cache lives in a dictionary that the caller owns and must pass again on later
 * calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
    internal class MethodList
    {
        #region Methods

        /// <summary>
        /// Returns the widget annotation for a field dictionary. A dictionary with no /Kids,
        /// subtype /Widget and no /FT is already a bare widget and is returned as it is; any other
        /// input gets a new widget child.
        /// </summary>
        internal static PdfCosDictionary SaveReference(PdfCosDictionary currentAddress)
        {
            string st = currentAddress.ExtractRegistry("/Subtype", "");
            string ft = currentAddress.ExtractRegistry("/FT", "");

            PdfCosDictionaryContainer widget = null;

            PdfCosArray kids = currentAddress[PdfNames.Kids] as PdfCosArray;

            // Only a missing /Kids counts here: a dictionary that has /Kids, even an empty array,
            // takes the else branch.
            if (kids == null && st == "/Widget" && ft == "")
            {
                widget = currentAddress as PdfCosDictionaryContainer;
            }
            else
            {
                // A new one-element Kids array is stored on the field, so the returned widget is
                // its only kid.
                kids = new PdfCosArray();

                currentAddress[PdfNames.Kids] = kids;

                widget = new PdfCosDictionaryContainer();

                // These entries are set before the move below, so a /Type or /Subtype held by the
                // field replaces them on the widget.
                widget[PdfNames.Type] = PdfNames.Annot;
                widget[PdfNames.Subtype] = PdfNames.Widget;
                widget[PdfNames.Parent] = currentAddress;

                kids.Add(widget);

                // move field attributes to widget annotation

                LoadAction("/Type", currentAddress, widget);
                // Each listed key is removed from the field and placed on the widget; keys the
                // field lacks are skipped, so the move can be repeated without harm.
                LoadAction("/Subtype", currentAddress, widget);
                LoadAction("/Rect", currentAddress, widget);
                LoadAction("/AP", currentAddress, widget);
                LoadAction("/AA", currentAddress, widget);
                LoadAction("/AS", currentAddress, widget);
                LoadAction("/F", currentAddress, widget);
                LoadAction("/MK", currentAddress, widget);
                LoadAction("/BS", currentAddress, widget);
                LoadAction("/P", currentAddress, widget);
            }

            return widget;
        }

        /// <summary>
        /// Moves the entry named by the first argument from the second dictionary to the third.
        /// Setting the source key to null removes the entry there, so the value ends up in only one
        /// dictionary.
        /// </summary>
        private static void LoadAction(string currentAddress, PdfCosDictionary nextLine, PdfCosDictionary userDataSet)
        {
            PdfCosObject statement = nextLine[currentAddress];

            if (statement != null)
            {
                nextLine[currentAddress] = null;

                userDataSet[currentAddress] = statement;
            }
        }

        /// <summary>
        /// Returns the default appearance string (/DA) of a field. It looks at the field first and
        /// then at each /Parent in turn, stopping at the first non-empty value. It returns "" when
        /// no dictionary in the chain has one.
        /// </summary>
        internal static string DeleteQueue(PdfCosDictionary currentAddress)
        {
            PdfCosDictionary parent = currentAddress[PdfNames.Parent] as PdfCosDictionary;

            string da = currentAddress.ExtractRegistry("/DA", "");

            while (da == "" && parent != null)
            {
                da = parent.ExtractRegistry("/DA", "");

                parent = parent[PdfNames.Parent] as PdfCosDictionary;
            }

            return da;
        }

        /// <summary>
        /// Finds a font dictionary for the font resource name in the second argument. The search
        /// order is the widget's normal appearance stream resources (/AP /N /Resources /Font), then
        /// /DR /Font on the field and each ancestor, and last a standard Type1 font built here. It
        /// returns null when none of these applies.
        /// </summary>
        internal static PdfCosDictionary HideStream(PdfCosDictionary currentAddress, string nextLine)
        {
            PdfCosDictionary fm = null;

            PdfCosDictionary ap = currentAddress[PdfNames.AP] as PdfCosDictionary;

            if (ap != null)
            {
                PdfCosDictionary n = ap[PdfNames.N] as PdfCosDictionary;

                if (n != null)
                {
                    PdfCosDictionary resources = n[PdfNames.Resources] as PdfCosDictionary;

                    if (resources != null)
                    {
                        PdfCosDictionary font = resources[PdfNames.Font] as PdfCosDictionary;

                        if (font != null)
                        {
                            fm = font[nextLine] as PdfCosDictionary;
                        }
                    }
                }
            }

            // The requested name is searched up the whole ancestor chain before /Helv is tried,
            // and /Helv before /Helvetica. A match for an earlier key therefore always wins, even
            // when it sits higher in the tree.
            string[] keys = new string[] { nextLine, "/Helv", "/Helvetica" };

            for (int test = 0; test != keys.Length; ++test)
            {
                PdfCosDictionary draw = currentAddress;

                if (fm == null)
                {
                    while (draw != null)
                    {
                        PdfCosDictionary resources = draw[PdfNames.DR] as PdfCosDictionary;

                        if (resources != null)
                        {
                            PdfCosDictionary font = resources[PdfNames.Font] as PdfCosDictionary;

                            if (font != null)
                            {
                                // Any non-null result counts as found and ends both the walk up
                                // the tree and the loop over keys.
                                fm = font.GenerateBookmark(keys[test], null);
                            }
                        }

                        if (fm != null)
                        {
                            break;
                        }

                        draw = draw[PdfNames.Parent] as PdfCosDictionary;
                    }
                }

                if (fm != null)
                {
                    break;
                }
            }

            // Only the Helvetica and Arial names or the Courier names get a built-in fallback; any
            // other unresolved name returns null.
            if (fm == null)
            {
                if (nextLine == "/Arial" || nextLine == "/ArialMT" || nextLine == "/Helv" || nextLine == "/Helvetica")
                {
                    fm = new PdfCosDictionaryContainer();

                    fm[PdfNames.Type] = PdfNames.Font;
                    fm[PdfNames.Subtype] = PdfNames.Type1;
                    fm[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
                    fm[PdfNames.BaseFont] = PdfNames.Helvetica;
                }
                else if (nextLine == "/Cour" || nextLine == "/Courier")
                {
                    fm = new PdfCosDictionaryContainer();

                    fm[PdfNames.Type] = PdfNames.Font;
                    fm[PdfNames.Subtype] = PdfNames.Type1;
                    fm[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
                    fm[PdfNames.BaseFont] = PdfNames.Courier;
                }
            }

            return fm;
        }

        /// <summary>
        /// Builds a flattened copy of a field: entries inherited from ancestors are filled in, and
        /// /T holds the fully qualified dotted name. Returns null for null input, and also when no
        /// dictionary in the chain has /FT.
        /// </summary>
        internal static PdfCosDictionary OpenPane(PdfCosDictionary currentAddress)
        {
            if (currentAddress == null)
            {
                return null;
            }

            PdfCosDictionaryContainer clone = new PdfCosDictionaryContainer(currentAddress);

            // The copy is cut loose from the tree, so later lookups through it do not climb to the
            // ancestors again.
            clone[PdfNames.Parent] = null;

            string fieldName = currentAddress.ExtractRegistry("/T", "");
            string fieldType = currentAddress.ExtractRegistry("/FT", "");

            PdfCosDictionary parent = currentAddress[PdfNames.Parent] as PdfCosDictionary;

            while (parent != null)
            {
                if (fieldType == "")
                {
                    fieldType = parent.ExtractRegistry("/FT", "");
                }

                string partName = parent.ExtractRegistry("/T", "");

                // Climbing stops at the first ancestor without /T. That node adds neither a name
                // part nor any entries.
                if (partName == "")
                {
                    break;
                }

                if (fieldType == "")
                {
                    fieldType = parent.ExtractRegistry("/FT", "");
                }

                // Names are built leaf-first. For example, a leaf "city" under "address" under
                // "form" gives "address.city" and then "form.address.city".
                fieldName = fieldName != "" ? partName + "." + fieldName : partName;

                foreach (string key in parent.Keys)
                {
                    if (key != "/Kids" && key != "/Parent")
                    {
                        // An ancestor entry fills a key only when the copy does not have it yet.
                        // Values set on the field or a nearer ancestor take precedence.
                        if (clone[key] == null)
                        {
                            clone[key] = parent[key].AddPath();
                        }
                        else if (key == "/AA" || parent[PdfNames.AA] != null)
                        {
                            PdfCosDictionary newAA = clone[PdfNames.AA] as PdfCosDictionary;

                            if (newAA == null)
                            {
                                newAA = new PdfCosDictionary();
                            }

                            PdfCosDictionary oldAA = parent[PdfNames.AA] as PdfCosDictionary;

                            foreach (string aa in oldAA.Keys)
                            {
                                newAA[aa] = oldAA[aa].AddPath();
                            }

                            if (newAA.Count > 0)
                            {
                                clone[PdfNames.AA] = newAA;
                            }
                        }
                    }
                }

                parent = parent[PdfNames.Parent] as PdfCosDictionary;
            }

            // A dictionary with no field type anywhere in its chain is treated as a non-field, and
            // null is returned.
            if (fieldType != "")
            {
                clone[PdfNames.T] = new PdfCosString(fieldName);
            }
            else
            {
                clone = null;
            }

            return clone;
        }

        /// <summary>
        /// Walks an array of field dictionaries recursively and adds one PdfField per terminal
        /// field to the collection. Entries that are not dictionaries are skipped.
        /// </summary>
        internal static void ExtractDomain(PdfCosArray currentAddress, PdfFieldCollection nextLine)
        {
            for (int index = 0; index < currentAddress.Length; ++index)
            {
                PdfCosDictionary parent = currentAddress[index] as PdfCosDictionary;

                if (parent != null)
                {
                    PdfCosArray kids = parent[PdfNames.Kids] as PdfCosArray;

                    bool hasKids = kids != null && kids.Length != 0;

                    if (hasKids)
                    {
                        // Only the first kid is examined. If it is a widget with no /T, the kids
                        // are taken to be widget annotations of this field and not child fields.
                        PdfCosDictionary kid = kids[0] as PdfCosDictionary;

                        string subtype = kid.ExtractRegistry("/Subtype", "");
                        string name = kid.ExtractRegistry("/T", "");

                        if (subtype == "/Widget" && name.Length == 0)
                        {
                            hasKids = false;
                        }
                    }

                    if (hasKids)
                    {
                        // Kids are child fields, so the walk descends and the parent itself gets
                        // no PdfField.
                        ExtractDomain(kids, nextLine);
                    }
                    else
                    {
                        PdfField field = ShowControl(parent, false);

                        nextLine.ShowControl(field);
                    }
                }
            }
        }

        /// <summary>
        /// Splits a dotted /T into a chain of new parent nodes and returns the topmost one. For
        /// example, "form.address.city" leaves the field with /T "city", under a new "address"
        /// node, under a new "form" node, and "form" is returned. A name without dots leaves the
        /// field as the root and returns it unchanged.
        /// </summary>
        internal static PdfCosDictionary DeployContext(PdfCosDictionary currentAddress)
        {
            string[] names = currentAddress.ExtractRegistry("/T", "").Split(new char[] { '.' });

            PdfCosDictionary current = currentAddress;
            currentAddress[PdfNames.T] = new PdfCosString(names[names.Length - 1]);

            for (int index = names.Length - 2; index >= 0; --index)
            {
                PdfCosDictionaryContainer parent = new PdfCosDictionaryContainer();

                parent[PdfNames.T] = new PdfCosString(names[index]);

                // This overwrites any /Parent the field had. Each new node gets a one-element Kids
                // array that points back down, so links go both ways.
                current[PdfNames.Parent] = parent;

                PdfCosArray kids = new PdfCosArray();

                kids.Add(current);

                parent[PdfNames.Kids] = kids;

                current = parent;
            }

            return current;
        }

        /// <summary>
        /// Creates the PdfField subclass that matches the dictionary's /FT and /Ff. /Ff defaults to
        /// 0 when it is absent. The name is the dictionary's own /T, which is only fully qualified
        /// if the caller has already merged it (for example with OpenPane). The boolean is passed
        /// unchanged to every typed constructor.
        /// </summary>
        internal static PdfField ShowControl(PdfCosDictionary currentAddress, bool nextLine)
        {
            string ft = currentAddress.ExtractRegistry("/FT", "");
            int ff = currentAddress.AttachControl("/Ff", 0);

            PdfFieldType fieldType = RemoveAddin(ft, ff);

            string name = currentAddress.ExtractRegistry("/T", "");

            PdfField field = null;

            switch (fieldType)
            {
                case PdfFieldType.TextBox:
                    field = new PdfTextBoxField(name, currentAddress, nextLine);
                    break;
                case PdfFieldType.PushButton:
                    field = new PdfPushButtonField(name, currentAddress, nextLine);
                    break;
                case PdfFieldType.CheckBox:
                    field = new PdfCheckBoxField(name, currentAddress, nextLine);
                    break;
                case PdfFieldType.RadioButton:
                    field = new PdfRadioButtonField(name, currentAddress, nextLine);
                    break;
                case PdfFieldType.ComboBox:
                    field = new PdfComboBoxField(name, currentAddress, nextLine);
                    break;
                case PdfFieldType.ListBox:
                    field = new PdfListBoxField(name, currentAddress, nextLine);
                    break;
                case PdfFieldType.Signature:
                    field = new PdfSignatureField(name, currentAddress, nextLine);
                    break;
                // An unknown type gets a plain PdfField that receives only the name, not the
                // dictionary.
                case PdfFieldType.Unknown:
                    field = new PdfField(name);
                    break;
            }

            return field;
        }

        /// <summary>
        /// Maps a field type name and field flags to PdfFieldType. For /Btn, bit 1&lt;&lt;16 marks
        /// a pushbutton and bit 1&lt;&lt;15 marks a radio button. For /Ch, bit 1&lt;&lt;17 marks a
        /// combo box.
        /// </summary>
        private static PdfFieldType RemoveAddin(string currentAddress, int nextLine)
        {
            PdfFieldType fieldType = PdfFieldType.Unknown;

            if (currentAddress == "/Tx")
            {
                fieldType = PdfFieldType.TextBox;
            }
            // The checks exclude one another, so at most one assignment runs. For example, Ff
            // 98304 (65536+32768) on /Btn gives PushButton, because the checkbox and radio tests
            // both need bit 1<<16 to be clear. Ff 32768 gives RadioButton and Ff 0 gives CheckBox.
            if (currentAddress == "/Btn" && (nextLine & (1 << 16)) == 1 << 16)
            {
                fieldType = PdfFieldType.PushButton;
            }
            if (currentAddress == "/Btn" && (nextLine & (1 << 16)) != 1 << 16 && (nextLine & (1 << 15)) != 1 << 15)
            {
                fieldType = PdfFieldType.CheckBox;
            }
            if (currentAddress == "/Btn" && (nextLine & (1 << 16)) != 1 << 16 && (nextLine & (1 << 15)) == 1 << 15)
            {
                fieldType = PdfFieldType.RadioButton;
            }
            if (currentAddress == "/Ch" && (nextLine & (1 << 17)) == 1 << 17)
            {
                fieldType = PdfFieldType.ComboBox;
            }
            if (currentAddress == "/Ch" && (nextLine & (1 << 17)) != 1 << 17)
            {
                fieldType = PdfFieldType.ListBox;
            }
            if (currentAddress == "/Sig")
            {
                fieldType = PdfFieldType.Signature;
            }

            return fieldType;
        }

        /// <summary>
        /// Chooses a font able to show the given text, starting from the font in the first
        /// argument. The returned font is that input font unless a substitute is found or created.
        /// Created fonts are stored in the caller's dictionary under "Font:" keys and reused on
        /// later calls with the same dictionary.
        /// </summary>
        internal static PdfFont AddMethod(PdfFont currentAddress, string nextLine, Dictionary<string, object> userDataSet)
        {
            PdfFont fm = currentAddress;

            if (!string.IsNullOrEmpty(nextLine))
            {
                // The text is classified first. Only the Generic and three CJK classes change the
                // font; any other class keeps the input font.
                FontClassifier fontClassifier = AspectManager.SaveReference(nextLine);

                switch (fontClassifier)
                {
                    case FontClassifier.Generic:

                        if (currentAddress is PdfStandardFont)
                        {
                            PdfStandardFont stdFont = (PdfStandardFont)currentAddress;
                            // Standard faces are mapped to a TrueType family name. Any face not
                            // listed falls back to "Arial".
                            string userFontName = "Arial";

                            switch (stdFont.FontFace)
                            {
                                case (PdfStandardFontFace.Helvetica):
                                    userFontName = "Arial";
                                    break;
                                case (PdfStandardFontFace.Courier):
                                    userFontName = "Courier New";
                                    break;
                                case (PdfStandardFontFace.TimesRoman):
                                    userFontName = "Times New Roman";
                                    break;
                                default:
                                    break;
                            }

                            if (userDataSet.ContainsKey("Font:" + userFontName))
                            {
                                // A cached entry that is not a PdfTrueTypeFont yields null here,
                                // not the input font.
                                fm = userDataSet["Font:" + userFontName] as PdfTrueTypeFont;
                            }
                            else
                            {
                                // If no stream is returned for the family, the input font is kept
                                // and nothing is cached.
                                Stream s = PackageLoader.NavigateBuilder(userFontName, 0);

                                if (s != null)
                                {
                                    fm = new PdfTrueTypeFont(s, 10, true, true);
                                    // The size is set only when the font is first created. Later
                                    // cache hits return the font with whatever size it already
                                    // has.
                                    fm.Size = currentAddress.Size;
                                    s = null;

                                    userDataSet["Font:" + userFontName] = fm;
                                }
                            }

                            break;
                        }

                        if (currentAddress is PdfTrueTypeFont)
                        {
                            PdfTrueTypeFont ttFont = (PdfTrueTypeFont)currentAddress;

                            // For a TrueType font, substitution happens only when SaveOutline is
                            // true. The cache is keyed by CloneToolbar, and a miss stores the
                            // result of CheckControl. Otherwise the input font is returned.
                            if (ttFont.SaveOutline)
                            {
                                if (userDataSet.ContainsKey("Font:" + ttFont.CloneToolbar))
                                {
                                    fm = userDataSet["Font:" + ttFont.CloneToolbar] as PdfTrueTypeFont;
                                }
                                else
                                {
                                    fm = ttFont.CheckControl();

                                    userDataSet["Font:" + ttFont.CloneToolbar] = fm;
                                }

                                break;
                            }
                        }

                        break;

                    case FontClassifier.CjkSimplified:
                        {
                            // If the input font's DeleteFunction is a PaneSet, it is kept as is
                            // and nothing is cached. This check is the same in all three CJK
                            // branches.
                            if (currentAddress.DeleteFunction != null)
                            {
                                if (currentAddress.DeleteFunction is PaneSet)
                                {
                                    fm = currentAddress;
                                    break;
                                }
                            }

                            if (userDataSet.ContainsKey("Font:SinoTypeSongLight"))
                            {
                                fm = userDataSet["Font:SinoTypeSongLight"] as StoreService;
                            }
                            else
                            {
                                // The shared CJK font is created with the input font's size and
                                // cached. Later hits in this class reuse it whatever the size of
                                // the font they come from.
                                fm = new StoreService(BookmarkStream.wrapperCount, currentAddress.Size);

                                userDataSet["Font:SinoTypeSongLight"] = fm;
                            }
                            break;
                        }
                    case FontClassifier.CjkJapanese:
                        {
                            if (currentAddress.DeleteFunction != null)
                            {
                                if (currentAddress.DeleteFunction is PaneSet)
                                {
                                    fm = currentAddress;
                                    break;
                                }
                            }

                            if (userDataSet.ContainsKey("Font:KozMinProVIRegular"))
                            {
                                fm = userDataSet["Font:KozMinProVIRegular"] as StoreService;
                            }
                            else
                            {
                                fm = new StoreService(BookmarkStream.wrapperAvailable, currentAddress.Size);

                                userDataSet["Font:KozMinProVIRegular"] = fm;
                            }

                            break;
                        }
                    case FontClassifier.CjkKorean:
                        {
                            if (currentAddress.DeleteFunction != null)
                            {
                                if (currentAddress.DeleteFunction is PaneSet)
                                {
                                    fm = currentAddress;
                                    break;
                                }
                            }

                            if (userDataSet.ContainsKey("Font:HanyangSystemsGothicMedium"))
                            {
                                fm = userDataSet["Font:HanyangSystemsGothicMedium"] as StoreService;
                            }
                            else
                            {
                                fm = new StoreService(BookmarkStream.keywordsSet, currentAddress.Size);

                                userDataSet["Font:HanyangSystemsGothicMedium"] = fm;
                            }

                            break;
                        }

                }
            }
            return fm;
        }

        #endregion Methods 
    }
}
