/*
 * Wraps another PdfCosObject as a numbered indirect object. Saving writes the number, "0 obj", the
 * wrapped object and "endobj", and records the output position under that number. Numbering and
 * writing each happen at most once per pass. A pass is detected by comparing the save context's
 * RemoveAddin value with a value stored separately for each step.
 */
namespace Mivoza.Pdf.NetStandard
{
    using System.ComponentModel;

    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;

    internal class StreamCollection : PdfCosObject, GroupAttribute
    {
        private PdfCosObject messageHeader;

        private long valuesInstance;

        private long syncObjectToken;

        protected int activeLock;

        protected int filterEnabled;

        internal StreamCollection(PdfCosObject currentAddress)
        {
            this.containerPosition = PdfCosObjectType.CosContainer;
            this.messageHeader = currentAddress;
        }

        internal PdfCosObject ToggleServer
        {
            get
            {
                return messageHeader;
            }
        }

#pragma warning disable 1591
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long Number
        {
            get { return ConnectAssembly; }
            // The setter ignores its value; numbers are assigned through RemoveServer.
            set { }
        }
#pragma warning restore 1591

        internal long ConnectAssembly
        {
            get { return this.valuesInstance; }
            set { this.valuesInstance = value; }
        }

        internal long SplitQueue
        {
            get { return this.syncObjectToken; }
            set { this.syncObjectToken = value; }
        }

        /// <summary>
        /// Assigns nextLine as this object's number only on the first call with a new context
        /// value, and returns the next free number. Later calls in the same pass return nextLine
        /// unchanged: a first call with 7 stores 7 and returns 8, and a second call with 8 returns
        /// 8.
        /// </summary>
        internal long RemoveServer(BookmarkCollection currentAddress, long nextLine)
        {
            if (currentAddress.RemoveAddin != this.activeLock)
            {
                this.activeLock = currentAddress.RemoveAddin;
                this.valuesInstance = nextLine;
                nextLine++;
            }
            return nextLine;
        }

#pragma warning disable 1591
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long AssignObjectNumber(object saveContext, long objectNumber)
        {
            // A context of another type becomes null through the as cast, and RemoveServer then
            // throws NullReferenceException when it reads RemoveAddin.
            return RemoveServer(saveContext as BookmarkCollection, objectNumber);
        }
#pragma warning restore 1591

        internal override void Save(BookmarkCollection saveContext, long objectNumber)
        {
            if (saveContext.RemoveAddin != this.filterEnabled)
            {
                this.filterEnabled = saveContext.RemoveAddin;

                // The stream position is recorded before anything is written, so the offset table
                // entry for this number points at the object header.
                saveContext.DeleteSolution[this.valuesInstance] = saveContext.AddMethod.Position;
                RegistryDictionary.ShowControl(saveContext.AddMethod, new long[] { this.valuesInstance });
                RegistryDictionary.HideStream(saveContext.AddMethod, "0 obj\n");

                // The wrapped object is saved under this object's number, between the header and
                // the closing keyword.
                this.ToggleServer.Save(saveContext, this.valuesInstance);

                RegistryDictionary.HideStream(saveContext.AddMethod, "\nendobj\n");
            }
        }

#pragma warning disable 1591
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Write(object saveContext, long objectNumber)
        {
            this.Save(saveContext as BookmarkCollection, objectNumber);
        }
#pragma warning restore 1591
    }
}
