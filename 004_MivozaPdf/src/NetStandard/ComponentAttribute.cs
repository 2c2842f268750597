/*
 * Parses a lookup list: a count, then one offset per lookup. When the table name is "GSUB", a
 * ContextAttribute lookup is also read at each offset. Offsets are measured from the list's
 * starting position, which is recorded before any read. For any other name the lookupTables array
 * is created but its entries stay null.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
    internal class ComponentAttribute : OtfTable
    {
        private ushort handler;
        private ushort[] lookupList;
        private AddinSerializer[] lookupTables;

        internal ComponentAttribute()
        {
        }

        internal ushort CloseSymbol
        {
            get { return handler; }
            set { handler = value; }
        }

        internal ushort[] CloneMemory
        {
            get { return lookupList; }
            set { lookupList = value; }
        }

        internal AddinSerializer[] CheckTextFile
        {
            get { return lookupTables; }
            set { lookupTables = value; }
        }

        internal static ComponentAttribute BatchBuildNode(Stream handler, int syncObjectLength, string firstName)
        {
            var num1 = handler.Position;
            var layoutTable = new ComponentAttribute();
            // A positive length marks the table invalid if it would run past the end of the
            // stream; a length of 0 or less skips this check.
            if (syncObjectLength > 0)
                layoutTable.IsValid = num1 + (long) syncObjectLength <= handler.Length;

            layoutTable.handler = OtfTable.Attach(handler, ref layoutTable.isValid);
            layoutTable.lookupList = new ushort[layoutTable.handler];
            OtfTable.CloneContext(handler, layoutTable.lookupList, ref layoutTable.isValid);

            layoutTable.lookupTables = new AddinSerializer[layoutTable.handler];

            switch (firstName)
            {
                case "GSUB":
                    for (var lookupListIndex = 0;
                        lookupListIndex < (int) layoutTable.handler;
                        ++lookupListIndex)
                    {
                        // Each lookup is read at its own absolute position, so the stream is left
                        // wherever the last lookup ended. Passing 0 as the length skips the bound
                        // check inside the lookup.
                        var num2 =
                            handler.Seek(num1 + (long) layoutTable.lookupList[lookupListIndex], SeekOrigin.Begin);
                        
                        layoutTable.lookupTables[lookupListIndex] = ContextAttribute.BatchBuildNode(handler, 0);
                    }

                    break;
            }

            return layoutTable;
        }
    }
}
