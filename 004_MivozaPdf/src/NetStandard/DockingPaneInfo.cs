/*
 * Represents a reference to another object by object number and generation number. HideNode gives
 * the "N G R" text form with invariant formatting. Save writes the two numbers and R through
 * StreamSite. IsLogicalMatch treats two references as equal when both numbers agree.
 */
using System;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class PdfCosIndirectReference : PdfCosObject
    {
        private long valuesInstance;
        private int syncObjectToken;

        #region Public Constructors

        public PdfCosIndirectReference()
        {
            _type = PdfCosObjectType.IndirectReference;

        }

        /// <summary>
        /// The object number arrives as an int but is stored in a long field, so ObjectNumber can
        /// later hold larger values through its setter.
        /// </summary>
        public PdfCosIndirectReference(int currentAddress, int nextLine) : this()
        {
            valuesInstance = currentAddress;
            syncObjectToken = nextLine;
        }
        #endregion Public Constructors

        #region Public Properties
        public long ObjectNumber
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

        public int GenerationNumber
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

        /// <summary>
        /// For object 12, generation 0 the result is "12 0 R"; the invariant culture keeps the
        /// digit formatting independent of the current locale.
        /// </summary>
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

        internal override void Save(MenuContext saveContext, long objectNumber)
        {
            StreamSite.SearchBuilder(saveContext.SelectReference, new long[] { valuesInstance, this.syncObjectToken });
            StreamSite.CheckActivator(saveContext.SelectReference, "R");
        }

        #endregion Internal Methods

        #region Protected Methods
        /// <summary>
        /// Anything that is not an indirect reference never matches, even with the same numbers.
        /// </summary>
        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            PdfCosIndirectReference otherReference = objectToMatch as PdfCosIndirectReference;
            if (otherReference == null)
            {
                return false;
            }

            return otherReference.ObjectNumber == this.ObjectNumber && otherReference.GenerationNumber == this.GenerationNumber;
        }

        #endregion Protected Methods
    }
}
