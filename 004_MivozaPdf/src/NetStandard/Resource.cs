/*
 * Wraps a non-null byte array as one tag-length-value element under PartitionStack.valuesInstance:
 * a tag byte, the length octets from DeployFunction, then the bytes copied unchanged; OpenPane
 * gives the encoded size.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
    internal class Resource : EditorToken
    {
        internal Resource(byte[] value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value cannot be null.");
            }

            nextLine = PartitionStack.valuesInstance;

            // An empty array still yields the tag byte plus whatever length octets DeployFunction
            // returns for 0.
            int length = value.Length + 1;

            byte[] lengthBytes = DeployFunction(value.Length);

            length += lengthBytes.Length;

            userDataSet = new byte[length];
            userDataSet[0] = (byte)nextLine;
            Array.Copy(lengthBytes, 0, userDataSet, 1, lengthBytes.Length);
            Array.Copy(value, 0, userDataSet, 1 + lengthBytes.Length, value.Length);
            this.currentAddress = true;
        }

        internal override int OpenPane()
        {
            return userDataSet.Length;
        }
    }
}
