/*
 * Abstract disposable base whose instances convert implicitly to a string, taken from the abstract
 * QuoteBookmark, and to a FileInfo, taken from info; subclasses supply both and Dispose.
 */
using System;
using System.IO;

namespace merged
{
    public abstract class OutlineTable : IDisposable
    {
        protected OutlineTable()
        {
        }

        protected abstract string QuoteBookmark { get; }

        protected abstract System.IO.FileInfo info { get; set; }

        public abstract void Dispose();

        /// <summary>
        /// A null instance converts to null instead of throwing.
        /// </summary>
        public static implicit operator string(OutlineTable img)
        {
            return img != null ? img.QuoteBookmark : null;
        }

        public static implicit operator System.IO.FileInfo(OutlineTable img)
        {
            return img != null ? img.info : null;
        }

        /// <summary>
        /// The path, as the conversion to string gives it.
        /// </summary>
        public static string DeleteBitmap(OutlineTable img)
        {
            return img;
        }
    }
}
