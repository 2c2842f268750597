/*
 * Plain record of one manifest entry's attributes. PartitionService.CopyAddin(sourcePath,
 * ReferenceOptions) reads btx, lineAvailable, bue, buh, bty, btz and bui from it to build an
 * entry.
 */
using System.Collections.Generic;

namespace merged
{
    public sealed class ReferenceOptions
    {
        public List<BitmapDictionary> buj = new List<BitmapDictionary>();
        public long? activeQuery;
        public string btx;

        // File
        public string lineAvailable;
        public string lockList;
        public byte[] bty;
        public byte[] btz;
        public ushort bua;
        public int bub;
        public int buc;
        public long bud;
        public uint bue; // File birthday
        public uint buf;
        public uint bug;
        public long buh;

        public int bui; // is Encrypted

        public int optionsID;

        public ReferenceOptions()
        {
        }

        /// <summary>
        /// Keeps the top four bits of the 16-bit bua (61440 is 0xF000) and shifts them down, giving
        /// 0 to 15. For example, bua 0x81A4 yields 8.
        /// </summary>
        public int CopyAddin { get { return (bua & 61440) >> 12; } }
    }
}
