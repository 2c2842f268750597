/*
 * Static helpers that work on raw PDF dictionaries behind AcroForm fields and their widget
 * annotations. They can split a merged field/widget into a field with a separate widget kid,
 * resolve the inherited /DA string and the font resource it names, and flatten a field and its
 * named ancestors into one dictionary with a dotted full name. They also walk a field tree into a
 * PdfFieldCollection, choose the PdfField subclass from /FT and /Ff, and swap fonts for cached
 * substitutes stored under "Font:<name>" in a caller-supplied dictionary. The last two methods
 * fetch a widget's normal appearance stream and append operators that draw it as a new /AnN
 * XObject in the page resources. Most methods walk the same /Parent links and /Kids arrays.
 */
using System;
using System.Collections.Generic;

using System.IO;

using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf;


using Mivoza.Pdf.Graphics.Fonts.Otf;

using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Forms;

namespace Mivoza.Pdf.NetStandard
{

    /// <summary>
    /// Helper methods for form field and widget dictionaries.
    /// </summary>
    /// 
    internal class PluginInfo
    {

        public PluginInfo()
        {
        }
        /// <summary>
        /// Returns the dictionary to use as the widget annotation of a field. A dictionary with no
        /// /Kids array, /Subtype /Widget and no /FT is already a bare widget and comes back
        /// unchanged. Otherwise it gets a fresh /Kids array holding a new widget dictionary (/Type
        /// /Annot, /Subtype /Widget, /Parent pointing back), and the annotation keys are moved from
        /// the handler onto that widget.
        /// </summary>
        internal static PdfCosDictionary GenerateEmulator(PdfCosDictionary handler)
        {
            // A missing /Subtype or /FT reads as "", which the checks below compare against.
            var S = handler.ExtractRegistry("/Subtype", "" );
            var FT = handler.ExtractRegistry("/FT", "");
            PdfCosDictionaryContainer Widget = null;
            var Kids = handler[PdfNames.Kids] as PdfCosArray;
            if( Kids == null)
            {
                if( S == "/Widget")
                {
                    if( FT == "")
                    {
                        Widget = handler as PdfCosDictionaryContainer;
                        return Widget;
                    }
                }
            }
            // Reached for field dictionaries and for anything with /Kids. The new array replaces
            // any /Kids the handler had, so earlier kids are no longer listed under it.
            Kids = new PdfCosArray();
            handler[PdfNames.Kids] = Kids;

            Widget = new PdfCosDictionaryContainer();
            Widget[PdfNames.Type] = PdfNames.Annot;
            Widget[PdfNames.Subtype] = PdfNames.Widget;
            Widget[PdfNames.Parent] = handler;

            Kids.Add(Widget);
            // Each listed key is moved, not copied. CheckActivator nulls it on the handler after
            // putting it on the widget, so /Rect, /AP, /P and the others end up only on the new
            // kid. A /Type or /Subtype present on the handler overwrites the values set on the
            // widget above.
            CheckActivator("/Type", handler, Widget);
            CheckActivator("/Subtype", handler, Widget);
            CheckActivator("/Rect", handler, Widget);
            CheckActivator("/AP", handler, Widget);
            CheckActivator("/AA", handler, Widget);
            CheckActivator("/AS", handler, Widget);
            CheckActivator("/F", handler, Widget);
            CheckActivator("/MK", handler, Widget);
            CheckActivator("/BS", handler, Widget);
            CheckActivator("/P", handler, Widget);
            return Widget;
        }

         /// <summary>
         /// Moves the entry named by the first argument from the second dictionary to the third,
         /// clearing it on the source by assigning null. A missing entry leaves both dictionaries
         /// untouched, so the target keeps whatever value it already had.
         /// </summary>
         static void CheckActivator(string handler, PdfCosDictionary syncObjectLength, PdfCosDictionary firstName)
         {
            
             var connectControl = syncObjectLength[handler];
             if (connectControl != null)
             {
                 syncObjectLength[handler] = null;
                 firstName[handler] = connectControl;
             }
         }
        // Find the DA string, inherited from the parent nodes if needed.
        internal static string ReduceTreeNode(PdfCosDictionary handler)
        {
            // Climbs /Parent links until a non-empty /DA turns up and returns "" when no ancestor
            // has one. An empty /DA string counts as missing, so the search continues past it.
            var sendlogger = handler[PdfNames.Parent] as PdfCosDictionary;
            var eachKey = handler.ExtractRegistry("/DA", "");
            while (eachKey == "" && sendlogger != null)
            {
                eachKey = sendlogger.ExtractRegistry("/DA", "");
                sendlogger = sendlogger[PdfNames.Parent] as PdfCosDictionary;
            }
            return eachKey;
        }
        // Find the font dictionary for the given font resource name.
        internal static PdfCosDictionary BatchBuildConnection(PdfCosDictionary handler, string syncObjectLength)
        {
            PdfCosDictionary iteration = null;
            // First choice is the named font in the widget's own normal appearance resources (/AP
            // /N /Resources /Font). It is used only if every level of that path is a dictionary.
            var Defaiut = handler[PdfNames.AP] as PdfCosDictionary;
            if (Defaiut != null)
            {
                var incomingMap = Defaiut[PdfNames.N] as PdfCosDictionary;
                if (incomingMap != null)
                {
                    var findDr = incomingMap[PdfNames.Resources] as PdfCosDictionary;
                    if (findDr != null)
                    {
                        var routerControl = findDr[PdfNames.Font] as PdfCosDictionary;
                        if (routerControl != null)
                        {
                            iteration = routerControl[syncObjectLength] as PdfCosDictionary;
                        }
                    }
                }

            }

            // Fallback names are tried in order: the requested name, then /Helv, then /Helvetica.
            // For each name, the /DR font dictionaries of the handler and all its ancestors are
            // searched before the next name is tried. For example, /F1 missing everywhere but
            // /Helv in an ancestor's /DR returns that /Helv dictionary.
            var identifyWith = new string[] { syncObjectLength, "/Helv", "/Helvetica" };
            var syncNode = 0;
            do
            {
                var registeredTo = handler;
                // Once a font is found, the inner search is skipped and the break below ends the
                // do-while, so syncNode never reaches past the three names.
                if (iteration == null)
                {

                    while (registeredTo != null)
                    {
                        var name = registeredTo[PdfNames.DR] as PdfCosDictionary;
                        if (name != null)
                        {
                            var distance = name[PdfNames.Font] as PdfCosDictionary;
                            if (distance != null)
                            {
                                iteration = distance.RegisterXmlFile(identifyWith[syncNode], null);
                            }
                        }
                        if (iteration != null)
                        {
                            break;
                        }
                        registeredTo = registeredTo[PdfNames.Parent] as PdfCosDictionary;
                    }
                }
                if (iteration != null)
                {
                    break;
                }
                syncNode += 1;
            }
            while (syncNode != identifyWith.Length);
            // If no resource matched, the Helvetica and Courier aliases get a newly built Type1
            // WinAnsi font dictionary that is not added to any resources. Any other name returns
            // null.
            if (iteration == null)
            {
                switch (syncObjectLength)
                {
                    case "/Arial":
                    case "/ArialMT":
                    case "/Helv":
                    case "/Helvetica":
                       iteration = new PdfCosDictionaryContainer();
                        iteration[PdfNames.Type] = PdfNames.Font;
                        iteration[PdfNames.Subtype] = PdfNames.Type1;
                        iteration[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
                        iteration[PdfNames.BaseFont] = PdfNames.Helvetica;
                        break;

                    case "/Cour":
                    case "/Courier":
                        iteration = new PdfCosDictionaryContainer();
                        iteration[PdfNames.Type] = PdfNames.Font;
                        iteration[PdfNames.Subtype] = PdfNames.Type1;
                        iteration[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
                        iteration[PdfNames.BaseFont] = PdfNames.Courier;
                        break;
                }
            }

            return iteration;
        }



       /// <summary>
       /// Builds a flattened field dictionary detached from the tree. It starts from a container
       /// made from the handler with /Parent cleared, then climbs the named ancestors, prefixing
       /// their /T to form the full dotted name and filling in entries the result lacks. Returns
       /// null for null input, or when neither the node nor its named ancestors give an /FT,
       /// meaning it is not a field.
       /// </summary>
       internal static PdfCosDictionary SearchBuilder(PdfCosDictionary handler)
        {
            if (handler == null)
            {
                return null;
            }

            var se = new PdfCosDictionaryContainer(handler);
            se[PdfNames.Parent] = null;// Detach from the parent.
            var Item = handler.ExtractRegistry("/T", "");
            var dataControl = handler.ExtractRegistry("/FT", "");
            var eachTarget = handler[PdfNames.Parent] as PdfCosDictionary;
            // Each pass handles one ancestor. The climb ends at the root or at the first ancestor
            // with no /T.
            while (eachTarget != null)
            {
                if (dataControl == "")
                {
                    dataControl = eachTarget.ExtractRegistry("/FT", "");
                }
                var eachValue = eachTarget.ExtractRegistry("/T", "");
                if (eachValue == "")
                {
                    break;// inside of Kids list.
                }
                if (dataControl == "")
                {
                    dataControl = eachTarget.ExtractRegistry("/FT", "");
                }
                // Names join from the leaf outward. Leaf "city" under "address" under "form" gives
                // "form.address.city". A leaf with an empty /T takes the parent's name alone.
                Item = Item != "" ? eachValue + "." + Item : eachValue;
                // /Kids and /Parent are never inherited. A key the result lacks is taken from the
                // ancestor through ChangeMenu. Nearer ancestors are visited first, so the closest
                // value wins.
                foreach (var indexer in eachTarget.Keys)
                {
                    if (indexer == "/Kids" || indexer == "/Parent")
                    {
                        continue;
                    }
                    if (se[indexer] == null)
                    {
                        se[indexer] = eachTarget[indexer].ChangeMenu();
                    }
                    else
                    {
                        // For a key the result already has, nothing is inherited unless the
                        // ancestor has an /AA entry. In that case the ancestor's /AA entries are
                        // written into the result's /AA, replacing triggers of the same name.
                        if (indexer != "/AA")
                        {
                            if (eachTarget[PdfNames.AA] == null)
                            {
                                continue; // No action element.
                            }
                        }
                        // Merge the AA dictionaries.
                        var infoCollection = se[PdfNames.AA] as PdfCosDictionary; // Get the current AA dictionary.
                        if (infoCollection == null)
                        {
                            infoCollection = new PdfCosDictionary(); // Create new dictionary.
                        }
                        var codeDocument = eachTarget[PdfNames.AA] as PdfCosDictionary; // Get the parent's AA dictionary.
                        foreach (var stamp in codeDocument.Keys)
                        {
                            infoCollection[stamp] = codeDocument[stamp].ChangeMenu();
                        }
                        // A newly created /AA dictionary is stored only if at least one entry was
                        // merged into it.
                        if (infoCollection.Count > 0)
                        {
                            se[PdfNames.AA] = infoCollection;
                        }
                    }
                }

                eachTarget = eachTarget[PdfNames.Parent] as PdfCosDictionary;
            }
            // /T is written only when an /FT was found, so the dotted name is kept only for real
            // fields.
            if (dataControl != "")
            {

                se[PdfNames.T] = new PdfCosString(Item);
            }
            else
            {
                // Not a field dictionary.
                se = null;
            }
            return se;
        }
        // Collect the fields of the tree into the collection.
        internal static void SplitMenu(PdfCosArray handler, PdfFieldCollection syncObjectLength)
        {

            // Each dictionary element either leads to a recursive walk of its /Kids or becomes one
            // field added to the collection. Elements that are not dictionaries are skipped.
            for (var i = 0; i < handler.Length; i++)
            {
                // All tree items.
                var item = handler[i] as PdfCosDictionary;
                if (item != null)
                {
                    var eachForm = item[PdfNames.Kids] as PdfCosArray;
                    // A node counts as having child fields only when /Kids is non-empty and its
                    // first element is a dictionary that is not a nameless widget. Otherwise its
                    // kids are taken as widgets of this same field. Only the first kid is checked,
                    // so kids [unnamed widget, named field] are all treated as widgets.
                    var hasValue = eachForm != null && eachForm.Length > 0;
                    // First further split array to elements (if more then one field has been merged).
                    if (hasValue)
                    {
                        // First hack - check if Kids contains single "Widget" dictionaries.
                        var kid = eachForm[0] as PdfCosDictionary;
                        if (kid != null)
                        {
                            var subType = kid.ExtractRegistry("/Subtype", "" );
                            var connectRootItem = kid.ExtractRegistry("/T", "");
                            if (subType == "/Widget")
                            {
                                if (connectRootItem.Length == 0)
                                {
                                    hasValue = false;
                                }
                            }
                        }
                        else
                        {
                            hasValue = false;
                        }
                    }
                    if (hasValue)
                    {
                        SplitMenu(eachForm, syncObjectLength); // recursive call.
                    }
                    else
                    {
                        // Store element as field.
                        var valueParser = DisposePane(item, false);
                        syncObjectLength.DisposePane(valueParser);
                    }
                }
            }
        }
        // Split a dotted field name into a chain of parent dictionaries.
        internal static PdfCosDictionary RemoveIcon(PdfCosDictionary handler)
        {
            // Create new root dictionary(s) (to support more then two '.' splitted tokens).
            var eachBuilder = handler.ExtractRegistry("/T", "").Split(new char[] { '.' });

            // The handler keeps only the last segment as its /T. For "a.b.c" it gets /T "c", a new
            // dictionary "b" holds it as its only kid, and a new "a" holds "b". The topmost new
            // dictionary is returned, or the handler itself when the name has no dot.
            var eachQuery = handler;
            handler[PdfNames.T] = new PdfCosString(eachBuilder[eachBuilder.Length - 1]);

            // The loop builds outward from the leaf, so i runs from the second-to-last segment
            // down to 0. Each new dictionary gets a one-element /Kids array holding the previous
            // node. When the name has dots, the handler's old /Parent is replaced, and the new
            // root has no /Parent.
            for (var i = eachBuilder.Length - 2; i >= 0; --i)
            {
                var to = new PdfCosDictionaryContainer();
                to[PdfNames.T] = new PdfCosString(eachBuilder[i]);
                eachQuery[PdfNames.Parent] = to;
                // Create Kids array.
                var responseConnection = new PdfCosArray();
                responseConnection.Add(eachQuery);
                to[PdfNames.Kids] = responseConnection;
                eachQuery = to;
            }

            return eachQuery;
        }
        // Get field object.
        internal static PdfField DisposePane(PdfCosDictionary handler, bool syncObjectLength)
        {
            // Name, type and flags come from the dictionary itself. Only when these give Unknown
            // does the immediate parent supply all three, which covers widgets that carry no field
            // keys. Only one level up is looked at.
            var eachRule = handler.ExtractRegistry("/T", "");
            var variantCache = handler.ExtractRegistry("/FT", "");
            var encryptYes = handler.AttachControl("/Ff", 0);
            // if type is not found, then search in parent.
            var eachAsset = IncreaseDrive(variantCache, encryptYes);
            if (eachAsset == PdfFieldType.Unknown)
            {
                if (handler[PdfNames.Parent] != null)
                {
                    var intelligence = handler[PdfNames.Parent] as PdfCosDictionary;
                    if (intelligence != null)
                    {
                        eachRule = intelligence.ExtractRegistry("/T", "");
                        var preserveId = intelligence.ExtractRegistry("/FT", "");
                        encryptYes = intelligence.AttachControl("/Ff", 0);
                        eachAsset = IncreaseDrive(preserveId, encryptYes);
                    }
                }
            }
            // A field with no /T found gets a new GUID string as its name, so unnamed fields still
            // get distinct names.
            if (eachRule == "")
            {
                var chart = Guid.NewGuid();
                eachRule = chart.ToString();
            }
            PdfField resourceFamily = null;
            // Every typed field wraps the original dictionary, not the parent, and receives the
            // flag. Unknown gives a plain PdfField that carries only the name.
            switch (eachAsset)
            {
                case PdfFieldType.TextBox:
                    resourceFamily = new PdfTextBoxField(eachRule, handler, syncObjectLength);
                    break;
                case PdfFieldType.PushButton:
                    resourceFamily = new PdfPushButtonField(eachRule, handler, syncObjectLength);
                    break;
                case PdfFieldType.CheckBox:
                    resourceFamily = new PdfCheckBoxField(eachRule, handler, syncObjectLength);
                    break;
                case PdfFieldType.RadioButton:
                    resourceFamily = new PdfRadioButtonField(eachRule, handler, syncObjectLength);
                    break;
                case PdfFieldType.ComboBox:
                    resourceFamily = new PdfComboBoxField(eachRule, handler, syncObjectLength);
                    break;
                case PdfFieldType.ListBox:
                    resourceFamily = new PdfListBoxField(eachRule, handler, syncObjectLength);
                    break;
                case PdfFieldType.Signature:
                    resourceFamily = new PdfSignatureField(eachRule, handler, syncObjectLength);
                    break;
                case PdfFieldType.Unknown:
                    resourceFamily = new PdfField(eachRule); // general
                    break;
            }
            return resourceFamily;
        }

         /// <summary>
         /// Maps /FT and the /Ff flags to a field kind. For /Btn, 1&lt;&lt;16 means push button;
         /// without it, 1&lt;&lt;15 means radio button and neither means check box. For /Ch,
         /// 1&lt;&lt;17 means combo box, otherwise list box. For example, /Btn with /Ff 49152 has
         /// 1&lt;&lt;15 set and 1&lt;&lt;16 clear, so it is RadioButton. Any other type, including
         /// "", stays Unknown.
         /// </summary>
         static PdfFieldType IncreaseDrive(string handler, int syncObjectLength)
         {
            var eachAsset = PdfFieldType.Unknown;

            if( handler ==  "/Tx")
            {
                eachAsset = PdfFieldType.TextBox;
            }
            if( handler == "/Btn" && (syncObjectLength & 1<<16) == 1<<16)
            {
                eachAsset = PdfFieldType.PushButton;
            }
            if (handler == "/Btn" && ((syncObjectLength & 1 << 16) != 1 << 16) && (( syncObjectLength & 1 << 15) != 1 << 15))
            {
                eachAsset = PdfFieldType.CheckBox;
            }
            if (handler == "/Btn" && ((syncObjectLength & 1 << 16) != 1 << 16) && ((syncObjectLength & 1 << 15) == 1 << 15))
            {
                eachAsset = PdfFieldType.RadioButton;
            }
            if (handler =="/Ch" && (syncObjectLength & 1 << 17) == 1 << 17)
            {
                eachAsset = PdfFieldType.ComboBox;
            }
            if (handler == "/Ch" && (syncObjectLength & 1 << 17) != 1 << 17)
            {
                eachAsset = PdfFieldType.ListBox;
            }
            if (handler == "/Sig")
            {
                eachAsset = PdfFieldType.Signature;
            }
            return eachAsset;
        }
        /// <summary>
        /// Picks the font for field text from the current font and a string that
        /// FormInfo.GenerateEmulator maps to a case number. An empty string or an unhandled case
        /// returns the given font unchanged. Substitutes are cached in firstName under "Font:" plus
        /// a name, so repeated calls for the same face reuse one object.
        /// </summary>
        internal static PdfFont SelectReference(PdfFont handler, string syncObjectLength, Dictionary<string, object> firstName)
         {

             var preventError = handler;
             if (!string.IsNullOrEmpty(syncObjectLength))
             {
                var handlerInfo = FormInfo.GenerateEmulator(syncObjectLength);
                 switch (handlerInfo)
                 {
                     case 1:// font face.
                         // A standard font is replaced by a TrueType face loaded through
                         // OtfParser. Helvetica maps to Arial, Courier to Courier New, Times-Roman
                         // to Times New Roman, and any other face to Arial.
                         if (handler is PdfStandardFont storage)
                         {
                             var codeName = "Arial";
                          var preAssociation = storage.FontFace;
                          switch (preAssociation)
                             {
                                 case PdfStandardFontFace.Helvetica:
                                     codeName = "Arial"; break;
                                 case PdfStandardFontFace.Courier:
                                     codeName = "Courier New"; break;
                                 case PdfStandardFontFace.TimesRoman:
                                     codeName = "Times New Roman"; break;
                             }
                            if (firstName.ContainsKey("Font:" + codeName))
                             {
                                 preventError = firstName["Font:" + codeName] as PdfTrueTypeFont;
                                 break;
                             }
                            // If the face cannot be loaded, the original font stays in use and
                            // nothing is cached.
                            var workerActivity = OtfParser.RemoveIcon(codeName, 0);
                            if (workerActivity == null)
                             {
                                 break;
                             }
                            // The new font takes the size of the font it replaces, overriding the
                            // 10.0 passed to the constructor.
                            preventError = new PdfTrueTypeFont(workerActivity, 0, 10.0, true, true, null);
                            preventError.Size = handler.Size;
                            workerActivity = null;
                            firstName["Font:" + codeName] = preventError;
                        }
                        else
                         {
                            // A TrueType font is swapped only when QuoteNode is true. The result
                            // of CloseFile is cached under the font's PrintDockingPane value.
                            var keyName = handler as PdfTrueTypeFont;
                            if (keyName == null || keyName.QuoteNode == false)
                             {
                                 break;
                             }
                            if (firstName.ContainsKey("Font:" + keyName.PrintDockingPane))
                             {
                                 preventError = firstName["Font:" + keyName.PrintDockingPane] as PdfTrueTypeFont;
                                 break;
                             }
                            preventError = keyName.CloseFile();
                            firstName["Font:" + keyName.PrintDockingPane] = preventError;
                        }
                        break;

                     case 3:// SinoTypeSongLight
                        // A font whose DisconnectMenuItem is a StreamScope is kept as is.
                        // Otherwise one FormSite built from a PageList value at the original size
                        // is created, cached and reused. Cases 4 and 2 repeat these steps with
                        // their own cache keys.
                        if (handler.DisconnectMenuItem != null && handler.DisconnectMenuItem is StreamScope)
                         {
                             preventError = handler;
                             break;
                         }
                        if (firstName.ContainsKey("Font:SinoTypeSongLight"))
                         {
                             preventError = firstName["Font:SinoTypeSongLight"] as FormSite;
                             break;
                         }
                        preventError = new FormSite(
                              PageList.categoryMap,
                              handler.Size
                            );
                        firstName["Font:SinoTypeSongLight"] = preventError;
                        break;
                     case 4:// KozMinProVIRegular
                        if (handler.DisconnectMenuItem != null)
                         {
                             if (handler.DisconnectMenuItem is StreamScope)
                             {
                                 preventError = handler;
                                 break;
                             }
                         }

                        if (firstName.ContainsKey("Font:KozMinProVIRegular"))
                         {
                             preventError = firstName["Font:KozMinProVIRegular"] as FormSite;
                             break;
                         }
                        preventError = new FormSite(
                              PageList.firstVersion,
                              handler.Size
                            );
                        firstName["Font:KozMinProVIRegular"] = preventError;
                        break;
                     case 2:// HanyangSystemsGothicMedium
                         if (handler.DisconnectMenuItem != null)
                         {
                             if (handler.DisconnectMenuItem is StreamScope)
                             {
                                 preventError = handler;
                                 break;
                             }
                         }
                        if (firstName.ContainsKey("Font:HanyangSystemsGothicMedium"))
                         {
                             preventError = firstName["Font:HanyangSystemsGothicMedium"] as FormSite;
                             break;
                         }
                        preventError = new FormSite(
                              PageList.lockLength,
                              handler.Size
                            );
                        firstName["Font:HanyangSystemsGothicMedium"] = preventError;
                        break;
                }
             }

             return preventError;
         }
        // Get the appearance stream of the widget, creating it through the annotation if missing.
        internal static PdfCosStream SplitPackage(PdfAnnotation handler, PdfCosDictionary syncObjectLength)
        {
            PdfCosStream roleAfter = null;
            // /AP is read from the widget dictionary, not from the annotation object.
            var response = syncObjectLength[PdfNames.AP] as PdfCosDictionary;
            if (response == null)
            {
                if (handler != null)
                {
                    // /AP is looked up a second time after ConnectDevice, so an entry it adds to
                    // the same dictionary is picked up. Without an annotation, a missing /AP gives
                    // null.
                    handler.ConnectDevice(); // Try to create new one.

                    // Repeat again.
                    response = syncObjectLength[PdfNames.AP] as PdfCosDictionary;
                }
            }
            if (response != null)
            {
                var serviceCollection = response[PdfNames.N] as PdfCosDictionary;
                // With an /AS state, /N is treated as a dictionary of states and the named one is
                // chosen. For example, /AS /Yes selects /N /Yes for a checked box. Without /AS, /N
                // itself must be the stream, and anything that is not a stream gives null.
                var propertyGrid = syncObjectLength.GetKeyValueAsString(PdfNames.AS, "");
                if (propertyGrid != "" && serviceCollection != null)
                {
                    serviceCollection = serviceCollection[propertyGrid] as PdfCosDictionary;
                }

                roleAfter = serviceCollection as PdfCosStream;
            }

            return roleAfter;
        }

        /// <summary>
        /// Appends operators to firstName that draw the widget's normal appearance stream inside
        /// its /Rect. The stream is registered under a new /AnN name in the XObject resources of
        /// the widget's page. When the last flag is set, a text field with an empty value and no
        /// /MK background or border colour is skipped.
        /// </summary>
        internal static void SplitProject(PdfAnnotation handler, PdfCosDictionary syncObjectLength, Stream firstName, bool uriCollection)
        {

            if (uriCollection)
            {
                var processorEntity = "";
                // /FT comes from the widget or, when it has none, from its direct parent only.
                if (syncObjectLength[PdfNames.FT] != null)
                {
                    processorEntity = syncObjectLength.GetKeyValueAsString(PdfNames.FT, "");
                }
                else
                {
                    var workerSnapshot = syncObjectLength[PdfNames.Parent] as PdfCosDictionary;
                    if (workerSnapshot != null)
                    {
                        processorEntity = workerSnapshot.GetKeyValueAsString(PdfNames.FT, "");
                    }
                }
                if (processorEntity == "/Tx")
                {
                    var sensitiveDictionary = "";
                    if (syncObjectLength[PdfNames.V] != null)
                    {
                        sensitiveDictionary = syncObjectLength.GetKeyValueAsString(PdfNames.V, "");
                    }
                    if (sensitiveDictionary == "")
                    {
                        var eachRecord = syncObjectLength[PdfNames.MK] as PdfCosDictionary; // Extract MK (special case for text fields).
                        if (eachRecord == null)
                        {
                            return; // Nothing to appearance.
                        }
                        var connectName = eachRecord[PdfNames.BG] as PdfCosArray;
                        var disposeCode = eachRecord[PdfNames.BC] as PdfCosArray;
                        if (connectName == null && disposeCode == null)
                        {
                            return;
                        }
                    }

                }
            }


            // A missing /Rect, or one without exactly four elements, draws nothing.
            var bitmapParser = syncObjectLength[PdfNames.Rect] as PdfCosArray;
            if (bitmapParser == null || bitmapParser.Length != 4)
            {
                return;
            }
            var cookieEntity = bitmapParser.GetElementAsNumber(0);
            var recordPreference = bitmapParser.GetElementAsNumber(1);
            var brokerHandler = bitmapParser.GetElementAsNumber(2);
            var minutesService = bitmapParser.GetElementAsNumber(3);
            // Corners may come in any order, so the lower-left point and the absolute width and
            // height are used. For example, /Rect [200 700 100 680] gives origin (100,680) and
            // size 100 x 20.
            var doOrFactory = Math.Min(cookieEntity, brokerHandler);
            var convertCode = Math.Min(recordPreference, minutesService);
            var dbCache = Math.Abs(brokerHandler - cookieEntity);
            var nameData = Math.Abs(minutesService - recordPreference);
            var contentQueue = SplitPackage(handler, syncObjectLength);
            // Nothing is drawn without an appearance stream or for a zero-width or zero-height
            // rectangle.
            if (contentQueue != null && dbCache > 0 && nameData > 0)
            {


                // Resources come from the page in /P. When the page has none, its /Parent chain is
                // searched for inherited /Resources, and if none exist an empty dictionary is
                // created on the page itself.
                var findRegistry = syncObjectLength[PdfNames.P] as PdfCosDictionary;
                var eachReturn = findRegistry[PdfNames.Resources] as PdfCosDictionary;
                if (eachReturn == null)
                {
                    var keyQueue = findRegistry;
                    var decisionName = keyQueue[PdfNames.Resources] as PdfCosDictionary;
                    while (decisionName == null)
                    {
                        keyQueue = keyQueue[PdfNames.Parent] as PdfCosDictionary;
                        if (keyQueue == null)
                        {
                            break;
                        }
                        decisionName = keyQueue[PdfNames.Resources] as PdfCosDictionary;
                    }
                    if (decisionName == null)
                    {
                        eachReturn = new PdfCosDictionary();
                        findRegistry[PdfNames.Resources] = eachReturn;
                    }
                    else
                    {
                        eachReturn = decisionName;
                    }
                }
                // An /XObject dictionary is created in those resources when missing, so the name
                // lookup and the registration below always have a target.
                var findCache = eachReturn[PdfNames.XObject] as PdfCosDictionary;
                if (findCache == null)
                {
                    findCache = new PdfCosDictionary();
                    eachReturn[PdfNames.XObject] = findCache;
                }


                // Without /Matrix, a default PdfMatrix is used. A shorter array is padded with
                // zeros to six values and written back to the stream.
                double[] eachOutput = null;
                var eachDocument = new PdfMatrix();
                var eachValue = contentQueue[PdfNames.Matrix] as PdfCosArray;
                if (eachValue != null)
                {
                    eachOutput = eachValue.ExtractXmlFile();
                    if (eachOutput.Length < 6)
                    {
                        var eachFormat = new double[6];
                        Array.Copy(eachOutput, eachFormat, eachOutput.Length);
                        eachOutput = eachFormat;
                        contentQueue[PdfNames.Matrix] = new PdfCosArray(eachOutput);
                    }
                    eachDocument = new PdfMatrix(eachOutput[0], eachOutput[1], eachOutput[2], eachOutput[3], eachOutput[4], eachOutput[5]);
                }
                // Box.
                var eachAction = contentQueue[PdfNames.BBox] as PdfCosArray;
                // A missing /BBox is set on the stream to the unit square [0 0 1 1].
                if (eachAction == null)
                {
                    eachAction = new PdfCosArray(new double[] { 0, 0, 1, 1 });
                    contentQueue[PdfNames.BBox] = eachAction;
                }
                var pageAction = eachAction.ExtractXmlFile();
                // The box is passed through the matrix so that the scale below uses the form's
                // transformed extent.
                pageAction = eachDocument.TransformRectangle(pageAction[0], pageAction[1], pageAction[2], pageAction[3]);

                // Scale and offset map the transformed box onto the rectangle: sx = width / box
                // width and tx = left - box left * sx. For example, box [0 0 50 10] with origin
                // (100,680) and size 100 x 20 gives sx 2, sy 2, tx 100, ty 680. A box with zero
                // extent gives scale 0.
                var brokerEntity = pageAction[2] == pageAction[0] ? 0 : dbCache / (pageAction[2] - pageAction[0]);
                var bootCurrently = pageAction[3] == pageAction[1] ? 0 : nameData / (pageAction[3] - pageAction[1]);
                var stateTo = doOrFactory - pageAction[0] * brokerEntity;
                var bootCache = convertCode - pageAction[1] * bootCurrently;

                // The operators go after everything already in the stream, wrapped in q/Q so the
                // cm change does not leak into following content.
                var syncQueue = firstName.Seek(0, SeekOrigin.End);
                StreamSite.CheckActivator(firstName, "q ");
                StreamSite.BatchBuildConnection(firstName, new double[] { brokerEntity, 0, 0, bootCurrently, stateTo, bootCache });
                StreamSite.CheckActivator(firstName, " cm ");
                // The first free name among /An1, /An2, ... in the XObject dictionary is chosen so
                // existing entries are not overwritten. The stream is stored under that name once
                // the Do operator has been written.
                var eachCode = 1;
                var dataSecurity = "/An" + eachCode.ToString();
                while (findCache[dataSecurity] != null)
                {
                    eachCode++;
                    dataSecurity = "/An" + eachCode.ToString();
                }
                StreamSite.CheckActivator(firstName, dataSecurity + " Do Q\n");

                findCache[dataSecurity] = contentQueue;
            }
        }
    }
}
