/*
 * Wraps a Launch action and keeps the target file name in two places: a file specification
 * dictionary under /F and a /Win dictionary. FileName reads /Win first and then falls back to /F,
 * while its setter writes both, so either read path finds the value. Parameters lives only in /Win
 * under /P. NewWindow is a boolean stored directly on the action.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// PdfLaunchAction
    /// </summary>
    public class PdfLaunchAction : PdfAction
    {
        /// <summary>
        /// Initializes new instance of the PdfLaunchAction.
        /// </summary>
        public PdfLaunchAction()
        {
            CosAction[PdfNames.S] = PdfNames.Launch;
        }

        internal PdfLaunchAction(PdfCosDictionary handler)
          : base(handler)
        { }

        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        public string FileName
        {
            get
            {
                string fileName = "";

                // Lookup order is /Win's /F first; an empty or absent value there moves on to the
                // /F checks below.
                PdfCosDictionary win = CosAction[PdfNames.Win] as PdfCosDictionary;

                if (win != null)
                {
                    fileName = win.ExtractRegistry("/F", "");
                }

                if (fileName == "")
                {
                    // When /F is a dictionary, only its own /F entry is used. /F is read as a
                    // direct entry on the action only when /F is not a dictionary.
                    PdfCosDictionary f = CosAction[PdfNames.F] as PdfCosDictionary;

                    if (f != null)
                    {
                        fileName = f.ExtractRegistry("/F", "");
                    }
                    else
                    {
                        fileName = CosAction.ExtractRegistry("/F", "");
                    }
                }

                return fileName;
            }
            set
            {
                // An existing /F dictionary is reused; a new one is typed /Filespec so that
                // readers treat it as a file specification.
                PdfCosDictionary f = CosAction[PdfNames.F] as PdfCosDictionary;

                if (f == null)
                {
                    f = new PdfCosDictionary();
                    f[PdfNames.Type] = PdfNames.Filespec;

                    CosAction[PdfNames.F] = f;
                }

                f[PdfNames.F] = new PdfCosString(value);

                // The name is mirrored into /Win because the getter checks /Win first and would
                // otherwise still return an older name stored there.
                PdfCosDictionary win = CosAction[PdfNames.Win] as PdfCosDictionary;

                if (win == null)
                {
                    win = new PdfCosDictionary();

                    CosAction[PdfNames.Win] = win;
                }

                win[PdfNames.F] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        public string Parameters
        {
            get
            {
                string param = "";

                PdfCosDictionary win = CosAction[PdfNames.Win] as PdfCosDictionary;

                if (win != null)
                {
                    // Returns "" when /Win or its /P is absent; /P is never read from anywhere
                    // else.
                    param = win.ExtractRegistry("/P", "");
                }

                return param;
            }
            set
            {
                PdfCosDictionary win = CosAction[PdfNames.Win] as PdfCosDictionary;

                if (win == null)
                {
                    win = new PdfCosDictionary();

                    CosAction[PdfNames.Win] = win;
                }

                win[PdfNames.P] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets the new window.
        /// </summary>
        public bool NewWindow
        {
            get
            {
                // false is passed as the fallback for an absent /NewWindow.
                return CosAction.ConnectDevice("/NewWindow", false);
            }
            set
            {
                CosAction[PdfNames.NewWindow] = new PdfCosBoolean(value);
            }
        }
    }
}
