/*
 * Wraps a PDF action dictionary and builds the matching typed action from it. Each instance holds
 * one COS dictionary, and subclasses read and write its entries directly. On construction, a /Next
 * entry that holds a single dictionary is rewritten as a one-element array, so chained actions are
 * always kept in a PdfActionCollection over a PdfCosArray. CreateAction is the factory that
 * PdfActionCollection calls for each element, so chained actions are also typed by their /S entry.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;
namespace Mivoza.Pdf.Actions
{
    // ___________________________________________________________________________
    public abstract class PdfAction
    {
        // -----------------------------------------------------------------------
        private PdfCosDictionary handler;
        /// <summary>
        /// Stays null unless /Next holds an array or a dictionary, or a collection is assigned
        /// through Actions.
        /// </summary>
        private PdfActionCollection actions;
        // -----------------------------------------------------------------------
        protected PdfAction() : this(new PdfCosDictionary())
        {
        }
        // -----------------------------------------------------------------------
        protected PdfAction(PdfCosDictionary cosAction)
        {
            // The dictionary reference is kept, so every subclass setter edits the caller's
            // dictionary.
            this.handler = cosAction;

            // /Next may hold one action dictionary or an array of them.
            PdfCosArray NextObject = cosAction[PdfNames.Next] as PdfCosArray;
            if (NextObject == null)
            {
                PdfCosDictionary nextDictionary = cosAction[PdfNames.Next] as PdfCosDictionary;
                if (nextDictionary != null)
                {
                    // A lone dictionary is wrapped in a new one-element array and written back
                    // into /Next, which changes the dictionary itself. Example: /Next << /S /URI
                    // >> becomes /Next [ << /S /URI >> ].
                    NextObject = new PdfCosArray();
                    NextObject.Add(nextDictionary);
                    cosAction[PdfNames.Next] = NextObject;
                }
            }
             
            if (NextObject != null)
            {
                // Each element of the array becomes a typed action through CreateAction.
                this.actions = new PdfActionCollection(NextObject);
            }
        }
        // -----------------------------------------------------------------------
        public PdfCosDictionary CosAction
        {
            get { return (this.handler); }
        }
        // -----------------------------------------------------------------------
        public PdfActionCollection Actions
        {
            get { return (this.actions); }
            set
            {
                this.actions = value;
                if (value != null)
                {
                    // The collection's own array is stored, so later Add or Remove calls on the
                    // collection also change /Next.
                    this.handler[PdfNames.Next] = value.CheckActivator;
                }
                else
                {
                    // Assigning null clears the chain in both the field and the dictionary.
                    this.handler[PdfNames.Next] = null;
                }
            }
        }
        // -----------------------------------------------------------------------
        public static PdfAction CreateAction(PdfCosDictionary cosAction)
        {
            // Stays null for a null argument or for an /S value not listed below.
            PdfAction action = null;
            if (cosAction != null)
            {
                // The switch compares the exact string returned for "/S", leading slash included,
                // and any value not listed, such as "/Sound", leaves action null.
                string typeString = cosAction.ExtractRegistry("/S", string.Empty);
                switch (typeString)
                {
                    case "/GoTo":
                        action = new PdfGoToAction(cosAction);
                        break;
                    case "/GoToR":
                        action = new PdfRemoteGoToAction(cosAction);
                        break;
                    case "/Launch":
                        action = new PdfLaunchAction(cosAction);
                        break;
                    case "/URI":
                        action = new PdfUriAction(cosAction);
                        break;
                    case "/JavaScript":
                        action = new PdfJavaScriptAction(cosAction);
                        break;
                    case "/SubmitForm":
                        action = new PdfSubmitFormAction(cosAction);
                        break;
                    case "/ResetForm":
                        action = new PdfResetFormAction(cosAction);
                        break;
                    case "/Hide":
                        action = new PdfHideAction(cosAction);
                        break;
                    case "/Named":
                        action = new PdfNamedAction(cosAction);
                        break;
                    case "/GoTo3DView":
                        action = new PdfGoTo3DViewAction(cosAction);
                        break;
                }
            }

            // Callers must handle null, and the collection constructor stores whatever is
            // returned.
            return (action);
        }
        // -----------------------------------------------------------------------
    }
	// ___________________________________________________________________________
}
