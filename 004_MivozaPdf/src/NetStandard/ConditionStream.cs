/*
 * Writes and reads padding at the end of byte blocks, where every added byte equals the number of
 * bytes added.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class ConditionStream
    {
        public ConditionStream() { }
        /// <summary>
        /// Pads in place from index syncObjectLength to the end with the count of bytes written,
        /// cast to byte, and returns it; a 16-byte block with offset 11 gets five bytes of 5.
        /// </summary>
        internal int GenerateEmulator(byte[] handler, int syncObjectLength)
        {
            var itemp = (byte)(handler.Length - syncObjectLength);

            while (syncObjectLength < handler.Length)
            {
                handler[syncObjectLength] = itemp;
                ++syncObjectLength;
            }

            return itemp;
        }
        /// <summary>
        /// Takes the last byte as the count; when it is below the array length and the trailing
        /// bytes all equal it, that count is returned, and a count not below the length returns the
        /// full length.
        /// </summary>
        internal int CheckActivator(byte[] handler)
        {
            int itemp = handler[handler.Length - 1] & 0xff;

            if (itemp < handler.Length)
            {
                for (int a = 1; a <= itemp; ++a)
                {
                    if (handler[handler.Length - a] != itemp)
                    {
                        itemp = handler.Length - a;
                    }
                }
            }
            else
            {
                itemp = handler.Length;
            }

            return itemp;
        }
    }
}
