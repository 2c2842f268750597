using System;
using System.IO;
using merged;

namespace norbera.presenter.DataViewModels
{
    [DVMTag("file", "files", "files")]
    public class FileVM : FSBase
    {
        public bool hasData;
        public ulong fileSize;
        public PartitionService file;

        public FileVM(PartitionService bf)
        {
            this.file = bf;
            string folder, baseName, extension;
            VectorTree.CopyAddin(bf.bss, out folder, out baseName, out extension);
            name = baseName + (extension == string.Empty ? string.Empty : SelectionScope.CopyAddin(10052)) + extension;
            itemPath = bf.bss;
            // Negative sizes are reported through ConfigSite and leave fileSize at zero rather
            // than throwing.
            keyBag = bf.bsy;
            hasData = true;

            var fsStr = bf.bsv.CloseDisk(SelectionScope.CopyAddin(58457));
            // Convert.ToInt64 throws on text that is not numeric and returns 0 for null, so a
            // missing size reads as zero.
            var l = Convert.ToInt64(fsStr);
            if (l < 0)
            {
                ConfigSite.CopyAddin(SelectionScope.CopyAddin(58474), StubStream.lockList);
            }
            else
            {
                fileSize = (ulong)l;
            }

            // Convert.ToDateTime throws on unparsable text, which stops the whole construction.
            fileTime = Convert.ToDateTime(bf.bsv.CloseDisk(SelectionScope.CopyAddin(58509)));
            domain = ((EmulatorStream)bf).lineAvailable;
        }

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
