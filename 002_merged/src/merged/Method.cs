using System.IO;

namespace merged
{
    public static class Method
    {
        /// <summary>
        /// Always writes the whole array, starting from offset 0.
        /// </summary>
        public static void IncreaseFile(this Stream stream, byte[] data)
        {
            stream.Write(data, 0, data.Length);
        }
    }
}
