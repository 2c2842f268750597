/*
 * Reads a stream from its current position until Read returns zero and returns every byte as one
 * array; an empty stream yields an empty array.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace merged
{
    /// <summary>
    /// Helper methods for System.IO streams.
    /// </summary>
    public sealed class ProjectQueue
    {
        public static byte[] PublishResource(Stream stream)
        {
            var bytes=new List<byte>();
            var buffer=new byte[128*1024];
            int read=0;
            while((read=stream.Read(buffer, 0, buffer.Length))>0){
                // Copies only the bytes read, because the buffer is reused.
                var chunk=new byte[read];
                Array.Copy(buffer, chunk, read);
                bytes.AddRange(chunk);
            }

            return bytes.ToArray();
        }
    }
}
