using System.IO;
namespace merged {
    internal sealed class VectorQueue {
        /// <summary>
        /// Skips three header bytes and bit-inverts the fourth. When that inverted byte has bit
        /// 0x20 set, every remaining byte is also inverted.
        /// </summary>
        internal static byte[] IncreaseFile(long length, Stream stream) {
            for (int index = 1; index < 4; index++) { int skipped = stream.ReadByte(); }
            // Length and Position size the buffer, so the stream must be seekable.
            ushort flags = (ushort) stream.ReadByte(); flags = (ushort) ~flags; byte[] data = new byte[stream.Length - stream.Position]; int read = stream.Read (data, 0, data.Length);
            if ((flags & 0x20) != 0) {
                for (int index = 0; index < data.Length; index++) {
                    data[index] = (byte) ~data [index];
                }
            }
            return data;
        }
    }
}
