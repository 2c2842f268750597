/*
 * Extension that reads a stream from its current position to the end into memory and decodes the
 * bytes as UTF-8 text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using IronPython.Runtime;
using System.IO;
using System.Data;
using System.Linq;
namespace merged
{
    public static class ImageLayout {
        public static string IncreaseFile(this Stream stream) {
            MemoryStream buffer = new MemoryStream();
            try {
                // Consumes the source stream, leaving its position at the end.
                stream.CopyTo(buffer);
                return Encoding.UTF8.GetString(buffer.ToArray());
            }
            finally{
                if (buffer != null)
                    buffer.Dispose();
            }
        }
    }
}
