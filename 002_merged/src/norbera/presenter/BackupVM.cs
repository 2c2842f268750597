/*
 * Holds the details shown for one device backup. A new instance starts with empty text, the
 * activeQuery values of FunctionHelper and AssemblyDesigner, the current local time and no size.
 */
using System;
using merged;

namespace norbera.presenter
{
    public class BackupVM
    {
        public BackupVM()
        {
            deviceType = FunctionHelper.activeQuery;
            deviceColour = AssemblyDesigner.activeQuery;
            var temp = string.Empty;
            serial = temp;
            name = temp;
            imei = temp;
            firmware= temp;
            location = temp;
            status = temp;
            date = DateTime.Now;
            backupSize = null;
        }

        public string directory { get; set; }
        public string location { get; set; }
        public string name { get; set; }
        public string serial { get; set; }
        public string imei { get; set; }
        public string firmware { get; set; }
        public string status { get; set; }
        public AssemblyDesigner deviceColour { get; set; }
        public FunctionHelper deviceType { get; set; }
        public DateTime date { get; set; }
        public ulong? backupSize { get; set; }

        /// <summary>
        /// None is one shared instance with settable properties, so a change made through None is
        /// seen by every user of it.
        /// </summary>
        private static BackupVM _None = new BackupVM();
        public static BackupVM None => _None;
    }
}
