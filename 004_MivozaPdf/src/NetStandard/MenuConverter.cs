/*
 * Keeps two maps keyed by integer code: strings set by AddMethod and read by DeployContext, and
 * integer kinds set by AddDockingPane and tested by ShowGroup and ExtractPciture. The byte-level
 * encoding members return fixed results.
 */
namespace Mivoza.Pdf.NetStandard
{

    using System.Collections.Generic;

    internal class MenuConverter : ToolbarSerializer
    {
        private Dictionary<int, int> nextLine;

        private Dictionary<int, string> currentAddress;

        internal MenuConverter()
        {
            this.currentAddress = new Dictionary<int, string>();
            this.nextLine = new Dictionary<int, int>();
        }

        /// <summary>
        /// False for a code with no recorded kind, even if it has a string. True for kind 1. Any
        /// other kind is true only when a string exists for the code.
        /// </summary>
        internal bool ShowGroup(int currentAddress)
        {
            if (!this.nextLine.ContainsKey(currentAddress))
            {
                return false;
            }
            if (this.nextLine[currentAddress] == 1)
            {
                return true;
            }
            return this.currentAddress.ContainsKey(currentAddress);
        }

        internal bool ExtractPciture(int currentAddress)
        {
            if (!this.nextLine.ContainsKey(currentAddress))
            {
                return false;
            }
            // True only for kind 2.
            return this.nextLine[currentAddress] == 2;
        }

        internal void AddDockingPane(int currentAddress, int nextLine)
        {
            // Indexer assignment, so a later call replaces the code's kind.
            this.nextLine[currentAddress] = nextLine;
        }

        internal override void AddMethod(int currentAddress, string nextLine)
        {
            this.currentAddress[currentAddress] = nextLine;
        }

        internal override int ExtractDomain(char currentAddress)
        {
            return -1;
        }

        internal override char[] DeployContext(int currentAddress)
        {
            string userDataSet = "";
            if (this.currentAddress.ContainsKey(currentAddress))
            {
                userDataSet = this.currentAddress[currentAddress];
            }
            // Unknown codes give an empty array. Code 0 mapped to a single NUL character is also
            // treated as empty.
            if (currentAddress == 0 && userDataSet == "\0")
            {
                userDataSet = "";
            }
            return userDataSet.ToCharArray();
        }

        internal override byte[] ShowControl(string currentAddress)
        {
            return null;
        }

        internal override int ShowControl(string currentAddress, byte[] nextLine)
        {
            return 0;
        }

        internal override string RemoveAddin(byte[] currentAddress, int nextLine, int userDataSet)
        {
            return null;
        }
    }
}
