/*
 * A shared encoding that writes each UTF-16 code unit as two bytes, high byte first. It maps a
 * code back to the single character with that value. Decoding a byte array returns null and
 * reverse lookup returns -1.
 */
namespace Mivoza.Pdf.NetStandard
{

    internal class PaneSet : ToolbarSerializer
    {
        public PaneSet()
        {
        }

        private static PaneSet currentAddress = new PaneSet();

        internal static PaneSet DeleteSolution
        {
            get
            {
                return PaneSet.currentAddress;
            }
        }

        internal override int ExtractDomain(char currentAddress)
        {
            return -1;
        }

        internal override char[] DeployContext(int currentAddress)
        {
            // The int is cast to char, so only its low 16 bits are kept.
            return new char[1] { (char)currentAddress };
        }

        internal override byte[] ShowControl(string currentAddress)
        {
            byte[] bytes = null;
            if (currentAddress != null)
            {
                // Two bytes per char: "A" (0x0041) becomes 0x00 0x41.
                bytes = new byte[currentAddress.Length * 2];
                ShowControl(currentAddress, bytes);
            }
            return bytes;
        }

        /// <summary>
        /// The caller's buffer must hold 2 × Length bytes. Returns that count, or 0 for a null
        /// string.
        /// </summary>
        internal override int ShowControl(string currentAddress, byte[] nextLine)
        {
            int length = 0;
            if (currentAddress != null)
            {
                for (int i = 0; i < currentAddress.Length; i++)
                {
                    int code = (int)currentAddress[i];
                    nextLine[2 * i] = (byte)(code >> 8 & 0xFF);
                    nextLine[2 * i + 1] = (byte)(code & 0xFF);
                }
                length = currentAddress.Length * 2;
            }
            return length;
        }

        internal override string RemoveAddin(byte[] currentAddress, int nextLine, int userDataSet)
        {
            return null;
        }
    }
}
