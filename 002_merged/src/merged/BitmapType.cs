using System;
using System.Collections.Generic;
using System.IO;
namespace merged
{
    public sealed class BitmapType
    {
        static int lockCollection;

        /// <summary>
        /// Reads the stream to its end in 128 KB chunks and returns every byte; an empty stream
        /// yields an empty array.
        /// </summary>
        public static byte[] ToggleRegistry(Stream stream)
        {
            List<byte> byteList = new List<byte>();
            byte[] buffer = new byte[131072];
            int count = 0;
            while ((count = stream.Read(buffer, 0, 131072)) > 0)
            {
                if (count == 131072)
                {
                    byteList.AddRange(buffer);
                }
                else
                {
                    byte[] destinationArray = new byte[count];
                    Array.Copy(buffer, destinationArray, count);
                    byteList.AddRange(destinationArray);
                }
            }
            return byteList.ToArray();
        }
    }
}
