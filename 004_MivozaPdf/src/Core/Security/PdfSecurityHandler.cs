/*
 * Defines the base set of hooks a PDF security handler overrides to transform strings and streams
 * and to produce its encryption dictionary. The defaults here do nothing: the transform hooks
 * return null, the chunk hook copies bytes unchanged, and the whole-stream hook throws. A derived
 * handler therefore has to override each operation it is expected to support.
 */
using System;
using System.IO;

namespace Mivoza.Pdf.Core.Security
{
    using Cos;

    /// <summary>
    /// Represent the PDF security handler.
    /// </summary>
    public abstract class PdfSecurityHandler
    {
        /// <summary>
        /// AddDomain stores and returns this value without copying or checks.
        /// </summary>
        protected byte[] documentID;

        /// <summary>
        /// Initializes a new instance of the PdfSecurityHandler class.
        /// </summary>
        public PdfSecurityHandler()
            : base()
        {
        }

        #region properties

        internal byte[] AddDomain
        {
            get { return documentID; }
            set { documentID = value; }
        }

        #endregion

        internal virtual void DisableDisk()
        {
        }

        /// <summary>
        /// The default returns null. Derived classes reinterpret the two int arguments, and the RC4
        /// handler reads them as object and generation numbers.
        /// </summary>
        internal virtual byte[] UpdateCondition(byte[] source, int startIndex, int length)
        {
            return null;
        }

        internal virtual byte[] ResolvePciture(byte[] source, int startIndex, int length)
        {
            return null;
        }

        internal virtual void SortComponent(int objectNumber, int generation)
        {
        }

        /// <summary>
        /// The default passes the bytes through unchanged, so a handler that doesn't override this
        /// writes chunks untransformed.
        /// </summary>
        internal virtual void RebuildPane(byte[] source, int offset, int length, Stream destination)
        {
            destination.Write(source, offset, length);
        }

        internal virtual void ListDialog(Stream destination)
        {
        }

        /// <summary>
        /// Handlers must override this to support whole-stream copying; otherwise it throws.
        /// </summary>
        internal virtual void TestDialog(Stream source, Stream destination, int objectNumber, int generation)
        {
            throw new NotSupportedException();
        }

        internal virtual Stream UpdateCondition(Stream source, int objectNumber, int generation)
        {
            return null;
        }

        internal virtual Stream ResolvePciture(Stream source, int objectNumber, int generation)
        {
            return null;
        }

        internal virtual PdfCosDictionaryContainer RemoveForm()
        {
            return null;
        }
    }
}
