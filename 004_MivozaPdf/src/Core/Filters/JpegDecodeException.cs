using Mivoza.Pdf.Imaging;

namespace Mivoza.Pdf.Core.Filters
{
    /// <summary>
    /// The exception that is thrown when an error occurs while processing the PDF DCT filter.
    /// </summary>
    public class JpegDecodeException : PdfImageDecodeException
    {
        /// <summary>
        /// Initializes a new instance of the JpegDecodeException class.
        /// </summary>
        /// <param name="message"> The message that describes the error. </param>
        public JpegDecodeException(string message)
                : base(message)
        {
        }
    }
}
