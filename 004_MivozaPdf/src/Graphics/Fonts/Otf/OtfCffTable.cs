/*
 * Reads a CFF font table as one opaque byte array taken from the stream's current position, and
 * marks it invalid when its declared length runs past the end of the stream.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class OtfCffTable : OtfTable
    {
        internal OtfCffTable()
        {
            this.tag = OtfTableTag.Cff;
        }

        /// <summary>
        /// The stream must already sit at the table's start, and it is left advanced past the bytes
        /// read. A zero length leaves IsValid untouched and yields an empty array.
        /// </summary>
        internal static OtfCffTable Load(Stream stream, uint length)
        {
            long position = stream.Position;
            OtfCffTable cffTable = new OtfCffTable();
            if (length > 0)
            {
                cffTable.IsValid = (position + length) <= stream.Length;
            }

            long available = Math.Max(0L, stream.Length - position);
            // The count is the smallest of the declared length, the bytes remaining and
            // int.MaxValue. For example, with a stream length of 1000, a position of 900 and a
            // length of 200, IsValid becomes false and count is 100.
            int count = (int)Math.Min(Math.Min((long)length, available), (long)int.MaxValue);
            cffTable.tableData = new byte[count];
            stream.Read(cffTable.tableData, 0, count);
            return cffTable;
        }
    }
}
