using System;
using System.IO;

namespace merged
{
    /// <summary>
    /// A stream over another stream (written from its callers: a temporary file opened for
    /// reading): every call goes to the inner stream, and disposing it closes the inner stream and
    /// then raises userDataHandle once, so its owner can remove the file.
    /// </summary>
    public sealed class ResourceSite : Stream
    {
        readonly Stream inner;
        bool disposed;

        public event Action userDataHandle = delegate { };

        public ResourceSite(Stream inner)
        {
            this.inner = inner;
        }

        public override bool CanRead => inner.CanRead;
        public override bool CanSeek => inner.CanSeek;
        public override bool CanWrite => inner.CanWrite;
        public override long Length => inner.Length;

        public override long Position
        {
            get { return inner.Position; }
            set { inner.Position = value; }
        }

        public override void Flush() => inner.Flush();
        public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => inner.Seek(offset, origin);
        public override void SetLength(long value) => inner.SetLength(value);
        public override void Write(byte[] buffer, int offset, int count) => inner.Write(buffer, offset, count);

        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
                inner.Dispose();
                userDataHandle();
            }
            base.Dispose(disposing);
        }
    }
}
