/*
 * Holds one element parsed by TemplateTree.SaveReference: its tag number, its full encoded bytes,
 * the header length at which the value starts, the value length, and a list of child nodes that
 * SaveReference fills when the element is constructed.
 */
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard
{
    internal class TextFileTree
    {
        private int valueLength;
        private int valueOffset;
        private int tagNumber;
        private byte[] data;
        private List<TextFileTree> children;

        internal TextFileTree(int tagNumber, int valueLength, int valueOffset, byte[] data)
        {
            this.tagNumber = tagNumber;
            this.valueLength = valueLength;
            this.valueOffset = valueOffset;
            this.data = data;
            children = new List<TextFileTree>();
        }

        internal int ExtractDomain
        {
            get
            {
                return tagNumber;
            }
        }

        internal byte[] DeployContext
        {
            get
            {
                return data;
            }
        }

        internal byte[] ShowControl
        {
            get
            {
                // Returns a fresh copy of the value bytes on each call, so changes to the result
                // leave data untouched.
                byte[] value = new byte[valueLength];
                Array.Copy(data, valueOffset, value, 0, valueLength);
                return value;
            }
        }

        internal List<TextFileTree> RemoveAddin
        {
            get
            {
                return children;
            }
        }
    }
}
