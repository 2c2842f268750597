/*
 * Encodes a DateTime as one tag-length-value element under PartitionStack.keywordsSet: a tag byte,
 * the length octets from DeployFunction, then the ASCII text; OpenPane returns the encoded size.
 */
using System;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
    internal class FileTable : EditorToken
    {
        internal FileTable(DateTime time)
        {
            nextLine = PartitionStack.keywordsSet;
            // Six two-digit fields of the time as given plus Z make 13 ASCII bytes.
            string value = time.ToString("yyMMddHHmmss") + "Z";
            byte[] data = Encoding.ASCII.GetBytes(value);
            int length = data.Length + 1;

            byte[] lengthBytes = DeployFunction(data.Length);

            length += lengthBytes.Length;

            userDataSet = new byte[length];
            userDataSet[0] = (byte)nextLine;
            Array.Copy(lengthBytes, 0, userDataSet, 1, lengthBytes.Length);
            Array.Copy(data, 0, userDataSet, 1 + lengthBytes.Length, data.Length);
            this.currentAddress = true;
        }

        internal override int OpenPane()
        {
            return this.userDataSet.Length;
        }
    }
}
