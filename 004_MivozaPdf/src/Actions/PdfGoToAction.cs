/*
 * Represents a PDF go-to action whose target sits under /D. Wrapping an existing dictionary turns
 * /D into a destination object. An array becomes a page-number or direct-page destination
 * depending on its first element, and a string becomes a named destination. The Destination setter
 * works the other way and writes the destination's value back into /D.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;
namespace Mivoza.Pdf.Actions
{
    // ___________________________________________________________________________
    public class PdfGoToAction : PdfAction
    {
        // -----------------------------------------------------------------------
        private PdfDestination goToDestination;
        // -----------------------------------------------------------------------
        public PdfGoToAction()
        {
            // Marks the new dictionary with /S /GoTo, the tag CreateAction switches on.
            this.CosAction[PdfNames.S] = PdfNames.GoTo;
        }
        // -----------------------------------------------------------------------
        internal PdfGoToAction(PdfCosDictionary handler) :
            base(handler)
        {
            // /D is tried as an array first, then as a string, and any other content leaves the
            // destination null.
            PdfCosArray NameObject = handler[PdfNames.D] as PdfCosArray;
            if (NameObject != null)
            {
                // A number in the first slot selects PdfPageNumberDestination, and anything else
                // selects PdfPageDirectDestination. Example: [3 /Fit] gives a page-number
                // destination.
                if (NameObject[0] is PdfCosNumber)
                {
                    this.goToDestination = new PdfPageNumberDestination(NameObject);
                }
                else
                {
                    this.goToDestination = new PdfPageDirectDestination(NameObject);
                }
            }
            else
            {
                PdfCosString encoding = handler[PdfNames.D] as PdfCosString;
                if (encoding != null)
                {
                    // The named destination is created empty and then receives the /D string
                    // through DisposePane.
                    this.goToDestination = new PdfNamedDestination();
                    ((PdfNamedDestination)this.goToDestination).DisposePane = encoding;
                }
            }
        }
        // -----------------------------------------------------------------------
        public PdfDestination Destination
        {
            get { return (this.goToDestination); }
            set
            {
                // Assigning the current destination again writes nothing.
                if (this.goToDestination != value)
                {
                    this.goToDestination = value;
                    if (this.goToDestination == null)
                    {
                        // null clears /D in the dictionary.
                        this.CosAction[PdfNames.D] = null;
                    }
                    else
                    {
                        PdfNamedDestination destination = this.goToDestination as PdfNamedDestination;
                        if (destination != null)
                        {
                            // A named destination is written as its DisposePane value, and every
                            // other destination as its SplitMenu value.
                            this.CosAction[PdfNames.D] = destination.DisposePane;
                        }
                        else
                        {
                            this.CosAction[PdfNames.D] = goToDestination.SplitMenu;
                        }
                    }
                }
            }
        }
        // -----------------------------------------------------------------------
    }
    // ___________________________________________________________________________
}
