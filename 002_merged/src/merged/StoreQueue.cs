/*
 * Identifies a file's type from its header. The first 24 bytes are read and tested against a fixed
 * list of WindowOptions values; the first match is returned, or nameInstance if none matches.
 */
using System.IO;

namespace merged
{
    public static class StoreQueue
    {
        // Do not reorder!
        static readonly WindowOptions[] activeQuery = {
            WindowOptions.activeQuery, WindowOptions.lineAvailable, WindowOptions.lockList, WindowOptions.optionsID, WindowOptions.nextCancel, WindowOptions.wrapperInitialized, WindowOptions.logDisposed, WindowOptions.fontLength, WindowOptions.userDataCount
        };

        public static WindowOptions CopyAddin(string filePath)
        {
            byte[] header = new byte[24];
            using (var fs = new FileStream(filePath, FileMode.Open))
            {
                // A file shorter than 24 bytes leaves the remaining header bytes at zero.
                fs.Read(header, 0, 24);
            }
            return CopyAddin(header);
        }

        public static WindowOptions CopyAddin(byte[] data)
        {
            // The first match wins, so the array order sets the priority when several types would
            // accept the same header.
            foreach (WindowOptions type in activeQuery)
            {
                if (type.CopyAddin(data))
                    return type;
            }

            return WindowOptions.nameInstance;
        }
    }
}
