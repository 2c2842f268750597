using System;
using System.IO;
using merged;

namespace norbera.presenter.DataViewModels
{
    [DVMTag("file", "files", "files")]
    public partial class FileVM : FSBase
    {
        public bool hasData;
        public ulong fileSize;

        /// <summary>
        /// A file of a backup record: its size and time come from the record, which stays in native.
        /// </summary>
        public FileVM(IconService source) : base(source)
        {
            native = source;
            hasData = true;
            fileSize = source.Size;
            fileTime = source.lastModified;
        }

        /// <summary>
        /// A file whose record its subclass sets later, or never.
        /// </summary>
        protected FileVM()
        {
        }

        public IconService native;
        private MemoryStream DataCache;
        public object keyBag;
        public DateTime fileTime;
        public string calculatedRealPath;

        /// <summary>
        /// Reads the stream to its end in 16 KB chunks and returns every byte read.
        /// </summary>
        private static byte[] ReadStream(Stream s)
        {
            var buf = new byte[16 * 1024];
            using (var ms = new MemoryStream())
            {
                int len;
                while ((len = s.Read(buf, 0, buf.Length)) > 0)
                    ms.Write(buf, 0, len);
                return ms.ToArray();
            }
        }
    }
}
