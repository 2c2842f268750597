/*
 * Maps integer codes to strings given through AddMethod and returns them as character arrays from
 * DeployContext. The byte-level members return fixed results: -1, null or 0.
 */
namespace Mivoza.Pdf.NetStandard
{
    using System.Collections.Generic;
    using Mivoza.Pdf.Core.Encodings;

    internal class ConditionEditor : ToolbarSerializer
    {
        private Dictionary<int, string> currentAddress;

        internal ConditionEditor()
        {
            this.currentAddress = new Dictionary<int, string>();
        }

        internal override void AddMethod(int currentAddress, string nextLine)
        {
            // Indexer assignment, so adding the same code twice keeps the later string.
            this.currentAddress[currentAddress] = nextLine;
        }

        internal override int ExtractDomain(char currentAddress)
        {
            return -1;
        }

        internal override char[] DeployContext(int currentAddress)
        {
            string userDataSet = "";
            // An unknown code gives an empty array rather than null.
            if (!this.currentAddress.TryGetValue(currentAddress, out userDataSet))
            {
                return "".ToCharArray();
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
