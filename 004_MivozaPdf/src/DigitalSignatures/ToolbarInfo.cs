// The signed content of a signature: a read-only stream over the byte ranges of a PDF file.
// Missing from the tree; written from its callers.
using System;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Reads the spans of a byte range ([start length start length ...]) of a stream back to back.
    /// </summary>
    internal class ToolbarInfo : Stream
    {
        private Stream source;
        private long[] ranges;
        private long length;
        private long position;

        internal ToolbarInfo(Stream source, long[] ranges)
        {
            this.source = source;
            this.ranges = ranges;
            for (int i = 1; i < ranges.Length; i += 2)
                length += ranges[i];
        }

        /// <summary>
        /// All signed bytes.
        /// </summary>
        internal byte[] SearchBuilder()
        {
            byte[] data = new byte[length];
            position = 0;
            int read = 0;
            while (read < data.Length)
            {
                int n = Read(data, read, data.Length - read);
                if (n <= 0) break;
                read += n;
            }
            return data;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            long rangeStart = 0;
            for (int i = 0; i + 1 < ranges.Length; i += 2)
            {
                if (position < rangeStart + ranges[i + 1])
                {
                    long inRange = position - rangeStart;
                    int n = (int)Math.Min(count, ranges[i + 1] - inRange);
                    source.Seek(ranges[i] + inRange, SeekOrigin.Begin);
                    n = source.Read(buffer, offset, n);
                    position += n;
                    return n;
                }
                rangeStart += ranges[i + 1];
            }
            return 0;
        }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return true; } }
        public override bool CanWrite { get { return false; } }
        public override long Length { get { return length; } }
        public override long Position { get { return position; } set { position = value; } }
        public override void Flush() { }

        public override long Seek(long offset, SeekOrigin origin)
        {
            position = (origin == SeekOrigin.Begin ? 0 : origin == SeekOrigin.Current ? position : length) + offset;
            return position;
        }

        public override void SetLength(long value) { throw new NotSupportedException(); }
        public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
    }
}
