/*
 * A handler that leaves data unchanged: the array and stream hooks return the same instance they
 * receive and ignore the other arguments. TestDialog copies the source into the destination as is.
 * Chunked writing uses the inherited pass-through.
 */
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    using Core.Security;
    using Core.Cos;

    internal class BookmarkScope : PdfSecurityHandler
    {
        public BookmarkScope()
        {
        }

        /// <summary>
        /// The same array instance is returned, not a copy, so later changes to it affect both.
        /// </summary>
        internal override byte[] UpdateCondition(byte[] source, int startIndex, int length)
        {
            return source;
        }

        internal override byte[] ResolvePciture(byte[] source, int startIndex, int length)
        {
            return source;
        }

        internal override void TestDialog(Stream source, Stream destination, int groups, int version)
        {
            // The loop copies in 64 KiB blocks until Read returns 0, starting from the source's
            // current position.
            byte[] copyBuffer = new byte[65536];
            int bytesRead = source.Read(copyBuffer, 0, copyBuffer.Length);
            while (bytesRead > 0)
            {
                destination.Write(copyBuffer, 0, bytesRead);
                bytesRead = source.Read(copyBuffer, 0, copyBuffer.Length);
            }
        }

        internal override Stream UpdateCondition(Stream source, int startIndex, int length)
        {
            return source;
        }

        internal override Stream ResolvePciture(Stream source, int startIndex, int length)
        {
            return source;
        }
    }
}
