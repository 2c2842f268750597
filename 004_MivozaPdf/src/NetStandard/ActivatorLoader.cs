/*
 * Encodes a non-null string as one tag-length-value element in userDataSet: a tag byte from
 * PartitionStack.filterEnabled, then the length octets DeployFunction returns for the byte count,
 * then the UTF-8 bytes; OpenPane returns the total size.
 */
using System;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
    internal class ActivatorLoader : EditorToken
    {
        internal ActivatorLoader(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value cannot be null.");
            }

            nextLine = PartitionStack.filterEnabled;

            byte[] data = Encoding.UTF8.GetBytes(value);
            // The 1 counts the tag byte, so "abc" starts at 4 before the length octets are added.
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
            return userDataSet.Length;
        }
    }
}
