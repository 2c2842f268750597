/*
 * Wraps a Named action and maps the name under /N to and from PdfActionName; names the getter does
 * not recognise read back as FirstPage.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// PdfNamedAction
    /// </summary>
    public class PdfNamedAction : PdfAction
    {
        /// <summary>
        /// Initializes new instance of the PdfNamedAction.
        /// </summary>
        public PdfNamedAction()
        {
            CosAction[PdfNames.S] = PdfNames.Named;
            // A new action starts as NextPage, so /N is present from the outset.
            this.NamedAction = PdfActionName.NextPage;
        }

        internal PdfNamedAction(PdfCosDictionary handler)
          : base(handler)
        { }

        /// <summary>
        /// Gets or sets the named action.
        /// </summary>
        public PdfActionName NamedAction
        {
            get
            {
                // A missing /N, or any name not matched below, falls through to this default.
                PdfActionName a = PdfActionName.FirstPage;

                string name = CosAction.ExtractRegistry("/N", "");

                if (name == "/FirstPage")
                {
                    a = PdfActionName.FirstPage;
                }
                else if (name == "/LastPage")
                {
                    a = PdfActionName.LastPage;
                }
                else if (name == "/NextPage")
                {
                    a = PdfActionName.NextPage;
                }
                else if (name == "/PrevPage")
                {
                    a = PdfActionName.PrevPage;
                }
                else if (name == "/Print")
                {
                    a = PdfActionName.Print;
                }

                return a;
            }
            set
            {
                // The enum value's name gets a leading slash, so NextPage becomes "/NextPage",
                // which is the same string the getter compares against.
                CosAction[PdfNames.N] = PdfNames.GetMatchingName("/" + value);
            }
        }
    }
}
