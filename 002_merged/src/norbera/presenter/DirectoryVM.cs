/*
 * A directory view model taken from an AssistantEventArgs: its domain, its full path, and a name
 * rebuilt from base name and extension, with the separator only when an extension exists.
 */
using merged;

namespace norbera.presenter
{
    [DVMTag("directory", "directories", "directories")]
    public class DirectoryVM:FSBase
    {
        public DirectoryVM(AssistantEventArgs bf)
        {
            domain = bf.lineAvailable;
            string folder, baseName, extension;
            VectorTree.CopyAddin(bf.bss, out folder, out baseName, out extension);
            itemPath = bf.bss;
            name = baseName + (extension==string.Empty? string.Empty: SelectionScope.CopyAddin(10052)) + extension;
        }
    }
}
