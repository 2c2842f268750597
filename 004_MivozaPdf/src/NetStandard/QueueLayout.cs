/*
 * Wraps an embedded-files dictionary and caches the stream under its /F entry as a
 * BookmarkInvoker. The wrapping constructor builds that cache only when /F holds a stream. The
 * HideStream setter swaps the cache and the /F entry together, and writes null when given null.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class QueueLayout
    {
        private PdfCosDictionary dictionary;
        private BookmarkInvoker fileStream;

        internal QueueLayout()
        {
            dictionary = new PdfCosDictionary();
        }

        internal QueueLayout(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;
            // Any value under /F that is not a stream leaves fileStream null.
            PdfCosStream stream = dictionary[PdfNames.F] as PdfCosStream;
            if (stream != null)
            {
                fileStream = new BookmarkInvoker(stream);
            }
        }

        internal PdfCosDictionary DeleteQueue
        {
            get
            {
                return dictionary;
            }
        }

        internal BookmarkInvoker HideStream
        {
            get
            {
                return fileStream;
            }
            set
            {
                fileStream = value;
                if (fileStream != null)
                {
                    dictionary[PdfNames.F] = fileStream.LoadAction;
                    return;
                }
                dictionary[PdfNames.F] = null;
            }
        }
    }
}
