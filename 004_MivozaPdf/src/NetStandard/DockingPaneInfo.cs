using System;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Indirect reference written as "number generation R".
    /// </summary>
    internal class DockingPaneInfo : PdfCosObject
    {
        private long valuesInstance;
        private int syncObjectToken;

        #region Public Constructors

        public DockingPaneInfo()
        {
            // The parameterless constructor sets the type, so the other constructor chains to it.
            containerPosition = PdfCosObjectType.IndirectReference;

        }

        public DockingPaneInfo(int currentAddress, int nextLine) : this()
        {
            valuesInstance = currentAddress;
            syncObjectToken = nextLine;
        }
        #endregion Public Constructors

        #region Public Properties
        public long ConnectAssembly
        {
            get
            {
                return valuesInstance;
            }
            set
            {
                valuesInstance = value;
            }
        }

        public int SplitQueue
        {
            get
            {
                return syncObjectToken;
            }
            set
            {
                syncObjectToken = value;
            }
        }

        #endregion Public Properties

        #region Public Methods

        public virtual string HideNode()
        {
            return String.Format(
                System.Globalization.CultureInfo.InvariantCulture,
                 "{0} {1} R",
                valuesInstance,
                syncObjectToken);
        }
        #endregion Public Methods

        #region Internal Methods

        internal override void Save(BookmarkCollection saveContext, long objectNumber)
        {
            // Writes the object and generation numbers; "R" completes the reference.
            RegistryDictionary.ShowControl(saveContext.AddMethod, valuesInstance, this.syncObjectToken);
            RegistryDictionary.HideStream(saveContext.AddMethod, "R");
        }

        #endregion Internal Methods

        #region Protected Methods
        /// <summary>
        /// Two references match when object and generation numbers are both equal, regardless of
        /// the objects they point to.
        /// </summary>
        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            DockingPaneInfo otherDockingPaneInfo = objectToMatch as DockingPaneInfo;
            if (otherDockingPaneInfo == null)
            {
                return false;
            }

            return otherDockingPaneInfo.ConnectAssembly == this.ConnectAssembly && otherDockingPaneInfo.SplitQueue == this.SplitQueue;
        }

        #endregion Protected Methods
    }
}
