using System;
using System.Collections.Generic;
using System.IO;

namespace merged
{
    /// <summary>
    /// Writes the record of a backup that the program made into its folder, as Info.plist, the
    /// file that TextFileTree reads a backup's device from: the device's name, its other texts,
    /// the backup's date and the further values the caller hands in.
    /// </summary>
    public static class FormDictionary
    {
        /// <summary>
        /// A backup's record: the device's name (childOutput), product type (urlInitialized),
        /// serial number (idHandle) and system version (userDataHandle), the backup's date
        /// (managerAvailable) and further values under their own keys (outputEnabled).
        /// </summary>
        public sealed class ClientEventArgs
        {
            public string childOutput;
            public string urlInitialized;
            public string idHandle;
            public string userDataHandle;
            public DateTime managerAvailable;
            public Dictionary<string, object> outputEnabled = new Dictionary<string, object>();
        }

        /// <summary>
        /// Writes info as the folder's Info.plist, binary or XML; a value of info.outputEnabled under one of
        /// the record's keys gives way to the record's own.
        /// </summary>
        public static void TestBuilder(string directory, ClientEventArgs info, bool binary)
        {
            var values = new Dictionary<string, object>(info.outputEnabled ?? new Dictionary<string, object>());
            var texts = new[] { ("Device Name", info.childOutput), ("Product Type", info.urlInitialized), ("Serial Number", info.idHandle), ("Product Version", info.userDataHandle) };
            foreach (var (key, text) in texts)
            {
                // A text the device did not give is left out, as a property list holds no null.
                if (text != null)
                    values[key] = text;
            }
            values["Last Backup Date"] = info.managerAvailable;
            string path = Path.Combine(directory, "Info.plist");
            if (binary)
                NodeAttribute.BuildDisk(values, path);
            else
                NodeAttribute.ToggleRegistry(values, path);
        }
    }
}
