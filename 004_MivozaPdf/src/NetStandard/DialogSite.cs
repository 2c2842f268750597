/*
 * Implements a single-byte PdfEncoding from two parallel tables that subclasses fill:
 * messageHeader holds the characters and valuesInstance, 256 bytes, holds the byte code for each
 * character index. Encoding finds a character's index in messageHeader and writes the byte stored
 * at that index. Decoding finds a byte's index in valuesInstance and returns the character at that
 * index. AddMethod edits messageHeader in place, so both directions see the change.
 */
namespace Mivoza.Pdf.NetStandard
{
    using System;

    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Encodings;

    internal class DialogSite : PdfEncoding
    {
        protected string messageHeader;

        protected byte[] valuesInstance;

        internal DialogSite()
        {
            this.valuesInstance = new byte[256];
        }

        internal override void AddMethod(int currentAddress, string nextLine)
        {
            // Replaces the one character at the byte's index with the whole string nextLine. A
            // longer string moves every later character to a higher index. A byte missing from
            // valuesInstance leaves the table unchanged.
            int position = Array.IndexOf<byte>(this.valuesInstance, (byte)currentAddress);
            if (position != -1)
            {
                string prefix = this.messageHeader.Substring(0, position);
                string suffix = this.messageHeader.Substring(position + 1);
                this.messageHeader = prefix + nextLine + suffix;
            }
        }

        internal override int ExtractDomain(char currentAddress)
        {
            // Returns the character's index, or -1 if it is absent. With the identity tables of
            // ActivityQueue and RegistryInfo, this index is also the byte code.
            return this.messageHeader.IndexOf(currentAddress);
        }

        internal override char[] DeployContext(int currentAddress)
        {
            int position = Array.IndexOf<byte>(this.valuesInstance, (byte)currentAddress);
            // With a full 256-entry identity table every byte value is found, so position is never
            // -1 for ActivityQueue or RegistryInfo.
            return new char[1] { this.messageHeader[position] };
        }

        internal override byte[] ShowControl(string currentAddress)
        {
            if (currentAddress == null)
            {
                return null;
            }
            byte[] bytes = new byte[currentAddress.Length];
            for (int i = 0; i < currentAddress.Length; i++)
            {
                int position = this.messageHeader.IndexOf(currentAddress[i]);
                bytes[i] = ((position >= 0) ? this.valuesInstance[position] : ((currentAddress[i] <= '\xff') ? ((byte)currentAddress[i]) : ((byte)32)));
            }
            return bytes;
        }

        internal override int ShowControl(string currentAddress, byte[] nextLine)
        {
            if (string.IsNullOrEmpty(currentAddress))
            {
                return 0;
            }
            // Writes no more bytes than the buffer holds, dropping the rest of the string, and
            // returns the number written.
            int length = Math.Min(currentAddress.Length, nextLine.Length);
            for (int i = 0; i < length; i++)
            {
                int position = this.messageHeader.IndexOf(currentAddress[i]);
                nextLine[i] = ((position < 0) ? ((currentAddress[i] <= '\xff') ? ((byte)currentAddress[i]) : ((byte)32)) : this.valuesInstance[position]);
            }
            return length;
        }

        internal override string RemoveAddin(byte[] currentAddress, int nextLine, int userDataSet)
        {
            if (currentAddress == null)
            {
                return null;
            }
            char[] chars = new char[userDataSet];
            // Decodes userDataSet bytes starting at offset nextLine; the caller must keep nextLine
            // + userDataSet within the array.
            for (int i = nextLine; i < nextLine + userDataSet; i++)
            {
                int position = Array.IndexOf<byte>(this.valuesInstance, currentAddress[i]);
                chars[i - nextLine] = this.messageHeader[position];
            }
            return new string(chars);
        }

        internal override bool DeployFunction(string currentAddress)
        {
            if (currentAddress != null)
            {
                for (int i = 0; i < currentAddress.Length; i++)
                {
                    // True only if every character is in the table; a null string also returns
                    // true.
                    if (this.messageHeader.IndexOf(currentAddress[i]) == -1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
