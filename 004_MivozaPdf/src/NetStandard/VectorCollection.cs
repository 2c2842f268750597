using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard
{
    internal partial class VectorCollection
    {
        #region private members

        int handler = 0;
        int syncObjectLength = 0;
        int firstName = 0;
        List<byte[]> uriCollection = null;
        int containerAvailable = 0;
        int nextAddress = 0;
        byte[] uri = null;
        bool lastName = false;

        private const int firstVersion = 1;
        private const byte keywordsPosition = 0;
        private const byte cancelLength = 1;
        private const byte lastPath = 2;
        private const byte lockLength = 3;
        private const byte messageHeader = 4;
        private const byte propStoreHeader = 5;
        private const byte pathAvailable = 6;
        private const byte address = 7;
        private const byte lastData = 8;
        private const byte messageMap = 9;
        private const byte firstReason = 10;
        private const byte nextTimer = 11;
        private const byte nodeDisposed = 12;

        #region constructors

        /// <summary>
        /// Each parameter goes into a field of a different name: handler into sessionCache,
        /// syncObjectLength into handler, firstName into syncObjectLength, uriCollection into
        /// firstName, containerAvailable into uriCollection, and nextAddress into
        /// containerAvailable.
        /// </summary>
        internal VectorCollection(DeviceContext handler, int syncObjectLength, int firstName, int uriCollection, List<byte[]> containerAvailable, int nextAddress)
        {
            sessionCache = handler;
            this.handler = syncObjectLength;
            this.syncObjectLength = firstName;
            this.firstName = uriCollection;
            // The list is stored by reference, not copied, so later changes the caller makes to it
            // are seen through this field.
            this.uriCollection = containerAvailable;
            this.containerAvailable = nextAddress;
            lastName = false;

            // Comes from the syncObjectLength parameter, not the nextAddress parameter: adding 7
            // before integer division by 8 rounds up, so 9 gives 16 / 8 = 2, 8 gives 15 / 8 = 1,
            // and 0 gives 0.
            this.nextAddress = (syncObjectLength + 7) / 8;
        }

        #endregion

        #endregion

        #region private members

        int variableHeader = 0;
        int generatorInitialized = 0;
        int dataEnabled = 0;
        int[] logLength = null;
        int lastContainer = 0;
        int propStoreID = 0;
        int categoryMap = 0;
        int timerInitialized = 0;
        int lineDisposed = 0;
        int parentLog = 0;
        int idLength = 0;
        byte[] optionsHeader = null;
        int fontPosition = 0;
        /// <summary>
        /// Set from the constructor's first parameter; the constructor sets no other field in this
        /// region.
        /// </summary>
        DeviceContext sessionCache = null;
        int previousWrapper = 0;
        int handlerID = 0;
        byte[] filterID = null;

        #endregion
    }
}
