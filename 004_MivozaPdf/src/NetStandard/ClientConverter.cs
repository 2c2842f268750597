/*
 * Chunk type codes that GroupProvider compares with the type value read at the start of each PNG
 * chunk.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class ClientConverter
    {
        internal const int IHDR = 0x49484452;
        internal const int PLTE = 0x504C5445;
        internal const int IDAT = 0x49444154;
        internal const int IEND = 0x49454E44;
        internal const int TRNS = 0x74524E53;
    }
}
