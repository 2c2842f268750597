/*
 * Reads big-endian integers and fixed-point numbers from a stream, as found in binary font tables.
 * Each read uses a caller-supplied scratch buffer, which must hold at least four bytes.
 */
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Services
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PdfNumberReader
    {
        public static int ReadByte(Stream stream)
        {
            return stream.ReadByte();
        }

        public static double ReadF2Dot14(Stream stream, byte[] buffer)
        {
            ushort code = ReadUShort(stream, buffer);
            // The top two bits are a signed integer part; when its sign bit is set, the OR extends
            // it to -1 or -2. For example, 0x7000 gives 1 + 0x3000/0x4000 = 1.75, and 0xC000 gives
            // -1.
            ushort intPart = (ushort) (code >> 14);
            if ((intPart & 2) == 2)
            {
                intPart |= 0xFFFE;
            }

            return (short) intPart + (code & 0x3FFF)/(float) 0x4000;
        }

        public static uint ReadUInt(Stream stream, byte[] buffer)
        {
            return (uint) ReadInt(stream, buffer);
        }

        public static int ReadInt(Stream stream, byte[] buffer)
        {
            int l = stream.Read(buffer, 0, 4);
            return (buffer[0] << 24) + (buffer[1] << 16) + (buffer[2] << 8) + buffer[3];
        }

        public static uint ReadUInt24(Stream stream, byte[] buffer)
        {
            int l = stream.Read(buffer, 0, 3);
            return ((uint)buffer[0] << 16) + ((uint)buffer[1] << 8) + (uint)buffer[2];
        }

        public static double ReadFixed(Stream stream, byte[] buffer)
        {
            // Treats the 32 bits as 16.16 fixed point, so 0x00018000 reads as 1.5.
            return (float) ReadUInt(stream, buffer)/0x10000;
        }

        public static ushort ReadUShort(Stream stream, byte[] buffer)
        {
            int l = stream.Read(buffer, 0, 2);
            return (ushort)((buffer[0] << 8) + buffer[1]);
        }

        public static short ReadShort(Stream stream, byte[] buffer)
        {
            return (short) ReadUShort(stream, buffer);
        }
    }
}
