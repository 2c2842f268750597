using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Destinations
{
    // Represents a page number destination.
    public class PdfPageNumberDestination : PdfPageDestination
    {
        // Initializes a new instance of the PdfPageNumberDestination class.
        public PdfPageNumberDestination()
        {
            this.type = PdfDestinationType.PageNumberDestination;
        }

        // Initializes a new instance of the PdfPageNumberDestination class with the specified destination array.
        internal PdfPageNumberDestination(PdfCosArray destinationArray)
        {
            this.SplitMenu = destinationArray;
            this.type = PdfDestinationType.PageNumberDestination;
        }

        // Gets or sets the target page number.
        public int PageNumber
        {
            get
            {
                // Reads element 0 as a number and truncates it to int; if that element is not a
                // PdfCosNumber, the null result throws.
                return (int)((this.SplitMenu[0] as PdfCosNumber).Value);
            }

            set
            {
                if (value < 0) throw new System.ArgumentOutOfRangeException("PageNumber", "PageNumber cannot be less than 0.");

                // Element 0 holds the page number; when it is not a PdfCosNumber, a new number
                // replaces it before the value is assigned.
                PdfCosNumber pageNumber = this.SplitMenu[0] as PdfCosNumber;

                if (pageNumber == null)
                {
                    pageNumber = new PdfCosNumber();
                    this.SplitMenu[0] = pageNumber;
                }

                pageNumber.Value = value;
            }
        }
    }
}
