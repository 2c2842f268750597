/*
 * Reads a list of records: a count, then that many records parsed by MethodLoader. Each record's
 * offset is resolved against this list's start, which is passed down as num. Records that
 * MethodLoader rejects are left out, so SelectRegistry can hold fewer entries than ConnectEmulator
 * states.
 */
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
    internal class FunctionTable : OtfTable
    {
        private ushort managerMap;
        private List<MethodLoader> searchCount;

        internal FunctionTable()
        {
        }

        internal ushort ConnectEmulator
        {
            get { return managerMap; }
            set { managerMap = value; }
        }

        internal List<MethodLoader> SelectRegistry
        {
            get { return searchCount; }
            set { searchCount = value; }
        }

        internal static FunctionTable BatchBuildNode(Stream handler, int syncObjectLength, CommandSettings firstName)
        {
            var num = handler.Position;
            var scriptList = new FunctionTable();
            if (syncObjectLength > 0)
                scriptList.IsValid = num + (long) syncObjectLength <= handler.Length;

            scriptList.managerMap = OtfTable.Attach(handler, ref scriptList.isValid);
            scriptList.searchCount = new List<MethodLoader>();

            // Records are read back to back. MethodLoader restores the stream position after
            // following an offset, which keeps this loop aligned.
            for (var index = 0; index<(int) scriptList.managerMap; ++index)
            {
                var layoutHeader = MethodLoader.BatchBuildNode(handler, 0, num, firstName);

                if (layoutHeader != null)
                    scriptList.searchCount.Add(layoutHeader);
            }

            return scriptList;
        }
    }
}
