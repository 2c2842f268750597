using System;
using System.IO;
using merged;

namespace norbera.presenter.DataViewModels
{
    // The part of FileVM that an older version built from its backup-file record (PartitionService);
    // it stays out of the build with that record (see Excluded.props).
    public partial class FileVM
    {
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
    }
}
