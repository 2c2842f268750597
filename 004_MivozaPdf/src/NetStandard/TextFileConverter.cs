/*
 * A stream object whose body is produced at save time. When parentManager is set, it writes the
 * contents of a source Stream between the stream and endstream markers, and Length is filled in
 * from the bytes that landed there. The flag passed to the constructor, also exposed as
 * LoadSolution, decides whether Save disposes the source afterwards.
 */
using System;
using System.Globalization;
using System.IO;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class TextFileConverter : PdfCosStream
    {
        #region Private Fields

        protected Stream wrapperAvailable;
        private bool lineLength;
        #endregion Private Fields

        #region Internal Fields

        internal MenuItemDesigner parentManager;

        #endregion Internal Fields

        #region Internal Constructors

        internal TextFileConverter(Stream currentAddress, bool nextLine)
        {
            wrapperAvailable = currentAddress;
            lineLength = nextLine;
            // Length is a StreamCollection around a number, so Save can set the value after the
            // body is written instead of before.
            StreamCollection streamCollection = new StreamCollection(new PdfCosNumber());
            this[PdfNames.Length] = streamCollection;
        }

        #endregion Internal Constructors

        #region Internal Properties

        internal bool LoadSolution
        {
            get
            {
                return lineLength;
            }
            set
            {
                lineLength = value;
            }
        }

        #endregion Internal Properties

        #region Public Methods

        /// <summary>
        /// The body is shown as "...", so this text is for display and never holds the stream data.
        /// </summary>
        public override string ToString()
        {
            return String.Format(
                CultureInfo.InvariantCulture,
                "{0} {1} obj\r\n{2}\r\nstream\r\n...\r\nendstream\r\nendobj",
                ConnectAssembly,
                SplitQueue,
                base.ToString());
        }

        #endregion Public Methods

        #region Internal Methods

        internal override void Save(BookmarkCollection saveContext, long objectNumber)
        {
            if (AttachImage || !saveContext.ExtractPciture)
            {
                // Save writes only once for each save context id; another call with the same
                // RemoveAddin value does nothing.
                if (saveContext.RemoveAddin != saveContextID)
                {
                    saveContextID = saveContext.RemoveAddin;

                    saveContext.DeleteSolution[ConnectAssembly] = saveContext.AddMethod.Position;

                    RegistryDictionary.ShowControl(saveContext.AddMethod, ConnectAssembly);
                    RegistryDictionary.HideStream(saveContext.AddMethod, "0 obj\n");
                    ChangePath(saveContext, ConnectAssembly);

                    RegistryDictionary.HideStream(saveContext.AddMethod, "\nstream\n");

                    long streamStart = saveContext.AddMethod.Position;
                    if (this.parentManager != null)
                    {
                        this.parentManager.Invoke(this.wrapperAvailable, saveContext, this.ConnectAssembly);
                    }
                    // Length counts only the bytes between the two markers: if the body starts at
                    // 1000 and ends at 1512, Length is 512. With no parentManager nothing is
                    // written, and Length becomes 0.
                    long streamEnd = saveContext.AddMethod.Position;

                    RegistryDictionary.HideStream(saveContext.AddMethod, "\nendstream");
                    RegistryDictionary.HideStream(saveContext.AddMethod, "\nendobj\n");

                    ((this[PdfNames.Length] as StreamCollection).ToggleServer as PdfCosNumber).Value = streamEnd - streamStart;

                    // Only a converter built with true disposes the source; otherwise the caller
                    // keeps ownership of it.
                    if (lineLength)
                    {
                        wrapperAvailable.Dispose();
                    }
                }
            }
        }

        #endregion Internal Methods
    }
}
