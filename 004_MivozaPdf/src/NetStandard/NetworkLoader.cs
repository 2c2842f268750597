/*
 * Encodes a byte array into a new one, overriding the null default in SelectionLoader; null input
 * gives null. Two adjacent ASCII digits pack into one byte, 130 plus their value, e.g. "42" gives
 * 172; other bytes below 127 are written plus one; bytes from 127 up become 235 followed by value
 * - 127, e.g. 200 gives 235, 73.
 */
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    internal class NetworkLoader : SelectionLoader
    {
        internal NetworkLoader()
        {
        }

        internal override byte[] SaveReference(byte[] value)
        {
            if (value == null)
                return null;

            Stream stream = new System.IO.MemoryStream();

            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] < 127)
                {
                    bool ok = false;

                    if (value[i] >= '0' && value[i] <= '9' && (i + 1) < value.Length)
                        if (value[i + 1] >= '0' && value[i + 1] <= '9')
                        {
                            byte toSave = (byte)(130 + ((value[i] - '0') * 10) + (value[i + 1] - '0'));
                            stream.WriteByte(toSave);
                            // Consumes the second digit of the pair.
                            i++;
                            ok = true;
                        }

                    if (ok == false)
                        stream.WriteByte((byte)(value[i] + 1));
                }
                else
                {
                    stream.WriteByte(235);
                    stream.WriteByte((byte)(value[i] - 128 + 1));
                }
            }

            return ((MemoryStream)stream).ToArray();
        }
    }
}
