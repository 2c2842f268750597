/*
 * Wraps a GoToR action that points into another file. The loading constructor parses /D once into
 * either a page-number destination or a named-destination string. Destination and DisposePane
 * return these cached fields rather than re-reading /D. FileName and NewWindow read and write the
 * action dictionary directly.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// PdfRemoteGoToAction
    /// </summary>
    public class PdfRemoteGoToAction : PdfAction
    {
        /// <summary>
        /// Set only by the loading constructor from a string /D; assigning Destination does not
        /// clear it.
        /// </summary>
        private string namedDestination;
        private PdfPageNumberDestination destination;

        /// <summary>
        /// Initializes new instance of the PdfRemoteGoToAction.
        /// </summary>
        public PdfRemoteGoToAction()
        {
            CosAction[PdfNames.S] = PdfNames.GoToR;
        }

        internal PdfRemoteGoToAction(PdfCosDictionary handler)
          : base(handler)
        {
            // An array /D gives an explicit destination and a string /D names one; any other type
            // leaves both fields null.
            PdfCosArray d = handler[PdfNames.D] as PdfCosArray;

            if (d != null)
            {
                destination = new PdfPageNumberDestination(d);
            }
            else
            {
                PdfCosString s = handler[PdfNames.D] as PdfCosString;

                if (s != null)
                {
                    namedDestination = s.Value;
                }
            }
        }

        internal string DisposePane
        {
            get
            {
                return namedDestination;
            }
        }

        /// <summary>
        /// Gets or sets the destination.
        /// </summary>
        public PdfPageNumberDestination Destination
        {
            get
            {
                return destination;
            }
            set
            {
                // This is a reference comparison, so assigning the instance already held leaves
                // the dictionary untouched.
                if (destination != value)
                {
                    destination = value;

                    if (destination == null)
                    {
                        // Null clears /D.
                        CosAction[PdfNames.D] = null;
                    }
                    else
                    {
                        CosAction[PdfNames.D] = destination.SplitMenu;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        public string FileName
        {
            get
            {
                string fileName = "";

                PdfCosDictionary f = CosAction[PdfNames.F] as PdfCosDictionary;

                if (f != null)
                {
                    // Inside a file specification, /UF is preferred; /F is used when /UF is absent
                    // or empty.
                    fileName = f.GetKeyValueAsString(PdfNames.UF, "");

                    if (fileName == "")
                    {
                        fileName = f.GetKeyValueAsString(PdfNames.F, "");
                    }
                }
                else
                {
                    // Without a file specification dictionary, only /UF on the action itself is
                    // read.
                    fileName = CosAction.GetKeyValueAsString(PdfNames.UF, "");
                }

                return fileName;
            }
            set
            {
                PdfCosDictionary f = CosAction[PdfNames.F] as PdfCosDictionary;

                if (f == null)
                {
                    f = new PdfCosDictionary();
                    f[PdfNames.Type] = PdfNames.Filespec;

                    CosAction[PdfNames.F] = f;
                }

                // Both /F and /UF get the same text, so either lookup in the getter finds it.
                f[PdfNames.F] = new PdfCosString(value);
                f[PdfNames.UF] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets the new window.
        /// </summary>
        public bool NewWindow
        {
            get
            {
                return CosAction.ConnectDevice("/NewWindow", false);
            }
            set
            {
                CosAction[PdfNames.NewWindow] = new PdfCosBoolean(value);
            }
        }
    }
}
