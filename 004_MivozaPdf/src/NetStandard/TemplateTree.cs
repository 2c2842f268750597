/*
 * Decodes BER-style identifier, length and value octets in two ways. SaveReference builds
 * TextFileTree nodes, re-parsing a copy of each constructed value up to maxDepth levels.
 * DeleteQueue builds EditorToken objects, recursing over sub-ranges of the same array for two tags
 * and for bit-0x80 constructed tags, and keeps other elements as raw bytes. Both rely on
 * ReadValueLength, CheckRange and LoadAction.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.NetStandard
{
    internal class TemplateTree
    {
        public TemplateTree()
        {
        }

        /// <summary>
        /// Returns the top-level elements, with nested ones under each node's RemoveAddin; maxDepth
        /// 0 gives an empty list, and 1 gives only the top level.
        /// </summary>
        internal static List<TextFileTree> SaveReference(byte[] data, int maxDepth)
        {
            List<TextFileTree> tagList = new List<TextFileTree>();
            SaveReference(data, tagList, 0, maxDepth);
            return tagList;
        }

        private static void SaveReference(byte[] data, List<TextFileTree> tags, int depth, int maxDepth)
        {
            if (depth >= maxDepth)
            {
                return;
            }

            int index = 0;
            int start = 0;

            while (index < data.Length)
            {
                // Bit 0x20 of the first identifier octet marks a constructed element whose value
                // holds further elements.
                bool constructed = (data[index] & 0x20) != 0;
                if ((data[index] & 0x1f) == 0x1f) // check first tag octet
                {
                    // The loop stops on the first octet with bit 0x80 clear, which ends the tag
                    // number.
                    do // if first octet is 11111 (0x1f) that means tag octat next octet(s)
                    {
                        index++;
                        CheckRange(index, 1, data.Length);
                    }
                    while ((data[index] & 0x80) != 0);
                }

                index++;
                // This includes the class and constructed bits, so 0x30 gives 48.
                int tagNumber = LoadAction(data, start, index - start); // get tag type number

                // determine the value length of the element and
                //set current index to start read next element
                int valueLength = ReadValueLength(data, ref index, data.Length);

                // go to next byte after the element
                index += valueLength;

                byte[] element = new byte[index - start];
                Array.Copy(data, start, element, 0, index - start);

                // For 30 03 02 01 05 at start 0, index ends at 5 and valueLength is 3, so the
                // value offset is 2, the header size.
                TextFileTree tag = new TextFileTree(tagNumber, valueLength, index - valueLength - start, element);

                tags.Add(tag);

                if (constructed)
                {
                    // The copy restarts offsets at zero, and the children go into this node's
                    // list.
                    SaveReference(tag.ShowControl, tag.RemoveAddin, depth + 1, maxDepth);
                }

                start = index;
            }
        }

        /// <summary>
        /// Comparing count with end - offset, rather than adding offset and count, avoids int
        /// overflow.
        /// </summary>
        private static void CheckRange(int offset, int count, int end)
        {
            if (offset < 0 || count < 0 || offset > end || count > end - offset)
            {
                throw new ArgumentException("Encoded length exceeds the available data.");
            }
        }

        private static int ReadValueLength(byte[] data, ref int index, int end)
        {
            CheckRange(index, 1, end);
            int valueLength;
            // In long form the low five bits count the big-endian length octets that follow, so 82
            // 01 00 gives 256 and moves index past three octets; otherwise the octet is the
            // length.
            if ((data[index] & 0x80) != 0)
            {
                int lengthCount = data[index] & 0x1f;
                // A four-octet length with the top bit set becomes negative and fails the final
                // CheckRange.
                if (lengthCount > sizeof(int))
                {
                    throw new ArgumentException("Encoded length exceeds the available data.");
                }
                CheckRange(index + 1, lengthCount, end);
                valueLength = LoadAction(data, index + 1, lengthCount);
                index += lengthCount + 1;
            }
            else
            {
                valueLength = data[index];
                index++;
            }
            // After this check, callers can advance index by valueLength and copy the value
            // without further checks.
            CheckRange(index, valueLength, end);
            return valueLength;
        }

        /// <summary>
        /// Reads count bytes as an unsigned big-endian int; a count of 0 gives 0.
        /// </summary>
        private static int LoadAction(byte[] data, int offset, int count)
        {
            int valueLength = 0;

            for (int x = 0; x < count; x++)
            {
                valueLength = (valueLength << 8) | data[offset + x];
            }
            return valueLength;
        }

        internal static List<EditorToken> DeleteQueue(byte[] data)
        {
            List<EditorToken> tagList = new List<EditorToken>();
            DeleteQueue(data, 0, data.Length, tagList);
            return tagList;
        }

        /// <summary>
        /// Appends to tokens, parsing nested elements in place within this range of the same array.
        /// </summary>
        internal static void DeleteQueue(byte[] data, int offset, int length, List<EditorToken> tokens)
        {
            CheckRange(offset, length, data.Length);
            int end = offset + length;
            int index = offset;
            int start = offset;
            while (index < end)
            {
                bool constructed = (data[index] & 0x20) != 0;

                if ((data[index] & 0x1f) == 0x1f) // check tag number. if last 5 bits of first octet is 11111 (0x1f) then tag number octet(s) next
                {
                    do
                    { // next octet(s) are part of tag number - just continue loop until last octet for tag number 
                        index++;
                        CheckRange(index, 1, end);
                    }
                    while ((data[index] & 0x80) != 0);
                }

                index++;
                PartitionStack tagType = (PartitionStack)LoadAction(data, start, index - start); // get tag type number

                if (constructed)
                {
                    // Clearing 0x20 lets a constructed element match the case of its primitive
                    // tag, so 0x30 becomes 0x10.
                    tagType = (PartitionStack)((int)tagType & ~0x20);
                }

                int valueLength = ReadValueLength(data, ref index, end);

                int valueStart = index;

                index += valueLength;

                switch (tagType)
                {
                    case PartitionStack.wrapperAvailable:
                        NodeLayout arrayData = new NodeLayout();
                        tokens.Add(arrayData);
                        if (constructed)
                        {
                            DeleteQueue(data, valueStart, valueLength, arrayData.DeleteSolution);
                        }
                        break;
                    case PartitionStack.lineLength:
                        PathLayout positioning = new PathLayout();
                        tokens.Add(positioning);
                        if (constructed)
                        {
                            DeleteQueue(data, valueStart, valueLength, positioning.DeleteSolution);
                        }
                        break;
                    default:
                        // check if this is a constructed context-specific tag
                        if (constructed && ((int)tagType & 0x80) == 0x80)
                        {
                            // Bit 0x80 also holds for private-class tags; the low four bits give
                            // the number, so A3 becomes 0x83 and yields 3.
                            BitmapHelper root = new BitmapHelper((int)tagType & 0x0f);
                            tokens.Add(root);
                            DeleteQueue(data, valueStart, valueLength, root.DeleteSolution);
                        }
                        else
                        {
                            // Any other element, constructed or not, is stored whole, header
                            // included, without descending into it.
                            byte[] element = new byte[index - start];
                            Array.Copy(data, start, element, 0, index - start);
                            ServerDesigner value = new ServerDesigner(element);
                            tokens.Add(value);
                        }
                        break;
                }
                start = index;
            }
        }
    }
}
