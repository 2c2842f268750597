/*
 * Holds eight byte values fixed at construction and exposes each through a read-only property,
 * plus one property derived from three of them.
 */
namespace Mivoza.Pdf.NetStandard
{
    #region internal class SolutionTable

    internal class SolutionTable
    {
        #region Construction

        public SolutionTable(byte handler, byte syncObjectLength, byte firstName, byte uriCollection, byte containerAvailable, byte nextAddress, byte uri, byte lastName)
        {
            // The second argument lands in handler and the first in syncObjectLength, so
            // IncreaseDrive returns the syncObjectLength argument and SelectReference returns the
            // handler argument.
            this.handler = syncObjectLength;
            this.syncObjectLength = handler;

            this.firstName = firstName;
            this.uriCollection = uriCollection;
            this.containerAvailable = containerAvailable;

            this.nextAddress = nextAddress;
            this.uri = uri;
            this.lastName = lastName;
        }
        #endregion

        #region Properties
        public byte IncreaseDrive { get { return this.handler; } }

        public byte SelectReference { get { return this.syncObjectLength; } }

        /// <summary>
        /// The product and difference are computed as int and then truncated to a byte, so results
        /// wrap modulo 256: with handler 20, syncObjectLength 15 and firstName 4, 300 - 4 = 296
        /// becomes 40.
        /// </summary>
        public byte SplitPackage { get { return (byte)(this.handler * this.syncObjectLength - this.firstName); } }

        public byte SplitProject { get { return this.firstName; } }

        public byte IncreasePath { get { return this.uriCollection; } }

        public byte ShowReference { get { return this.containerAvailable; } }

        public byte SelectMenuItem { get { return this.nextAddress; } }

        public byte CopyResource { get { return this.uri; } }

        public byte SaveStore { get { return this.lastName; } }
        #endregion

        #region Fields

        /// <summary>
        /// Only the constructor sets these fields, and no member changes them afterwards.
        /// </summary>
        private byte handler;
        private byte syncObjectLength;

        private byte firstName;
        private byte uriCollection;
        private byte containerAvailable;

        private byte nextAddress;
        private byte uri;
        private byte lastName;
        #endregion
    }
    #endregion
}
