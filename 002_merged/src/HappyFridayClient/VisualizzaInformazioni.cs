using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using merged;

namespace HappyFridayClient
{
    public static class ControlDictionary
    {
        /// <summary>
        /// Two characters form one byte in base 16, e.g. "0aff" gives {0x0A, 0xFF}; either case is
        /// accepted, and an odd length throws on the last pair.
        /// </summary>
        public static byte[] getBytes(string bytechars)
        {
            var hexstringAsbyteArray = Enumerable.Range(0, bytechars.Length)
                                                     .Where(x => x % 2 == 0)
                                                     .Select(x => Convert.ToByte(bytechars.Substring(x, 2), 16))
                                                     .ToArray();
            return hexstringAsbyteArray;
        }
        /// <summary>
        /// Null or any value that is not a boxed DateTime gives DateTime.MinValue instead of
        /// throwing.
        /// </summary>
        public static DateTime ParseLongNull(object value)
        {
            try
            {
                return (DateTime)value;
            }
            catch
            {
                return DateTime.MinValue;
            }
        }
        public static byte[] ConvertStreamToBytes(Stream input)
        {
            // A null stream gives an empty array; the input stream is read to its end but not
            // disposed.
            if (input == null) return new byte[0];
            byte[] buffer = new byte[1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, 1024)) > 0)
                {
                    ms.Write(buffer, 0, read); }
                return ms.ToArray();
            }
        }
        /// <summary>
        /// Compares segments as integers, so "1.10" is newer than "1.9". When the shared segments
        /// are equal the longer string wins, so "1.2.0" beats "1.2", and equal versions give false.
        /// A non-numeric segment throws FormatException.
        /// </summary>
        public static bool isNewer(string version1, string version2)
        {
            var v1nums = version1.Split('.');
            var v2nums = version2.Split('.');
            var numsegs = Math.Min(v1nums.Length, v2nums.Length);
            for (var seg = 0; seg < numsegs; ++seg)
            {
                var v1num = int.Parse(v1nums[seg]);
                var v2num = int.Parse(v2nums[seg]);
                if (v1num > v2num)
                    return true;
                if (v1num < v2num)
                    return false;
            }
            return v1nums.Length > v2nums.Length;
        }
        public static void process_start(string url)
        {
            // Any failure to start the process is shown to the user instead of being thrown.
            try
            {
                Process.Start(url);
            }
            catch
            {
                Model.ShowErrMessage(new Data()
                {
                    err = Program.cannotopen,
                    desc = Program.inOrderToUse + url + Program.or + Model.getErrFileDownloadLink() + Program.thissendout
                });
            }
        }

        public static void open_log_file(string logFile)
        {
            try
            {
                Process.Start(logFile);
            }
            catch
            {
                Model.ShowErrMessage(new Data()
                {
                    err = Program.canNotopen, desc = Program.inOrderToOpenLog + Model.getErrFileDownloadLink() + Program.thissendout });
            }
        }

        public static string userAppData()
        {
            // Returns null if the variable is unset, and the Path.Combine callers then throw.
            return Environment.GetEnvironmentVariable(Program.strAppdata);
        }

        /// <summary>
        /// This older path has an extra Program.applicationName level that getAppDataFolderPath
        /// leaves out.
        /// </summary>
        public static string getFolderPathUserFolder()
        {
            return Path.Combine(Path.Combine(Path.Combine(userAppData(), Program.applicationName), ListController.HappyFriday), Model.getErrFileDownloadFolder());
        }

        public static string getAppDataFolderPath(bool createDirs, string subFoldername)
        {
            var baseFolder = Path.Combine(userAppData(), ListController.HappyFriday);
            var zipDataFolder = Path.Combine(baseFolder, subFoldername);

            // With createDirs false the path is only computed and the disk is not touched.
            if (createDirs)
            {
                if (!Directory.Exists(baseFolder))
                {
                    var createDir = Directory.CreateDirectory(baseFolder);
                }

                if (!Directory.Exists(zipDataFolder))
                {
                    var createDir = Directory.CreateDirectory(zipDataFolder);
                }
            }
            return zipDataFolder;
        }

        public static string getAppDataFolderPath(bool createDirs)
        {
            return getAppDataFolderPath(createDirs, Model.getErrFileDownloadFolder());
        }




        /// <summary>
        /// Existing destination files are never overwritten, and the moves must run before the
        /// delete below. The delete removes the whole old tree, including any file left behind
        /// because its destination already existed, and its errors are ignored.
        /// </summary>
        public static void moveFileToNewFoldername()
        {
            string sourceFolder = getFolderPathUserFolder();
            string destFolder = getAppDataFolderPath(true);
            string sourceFile = Path.Combine(sourceFolder, Data.savetags);
            string destFile = Path.Combine(destFolder, Data.savetags);

            if (File.Exists(sourceFile))
            {
                if (!File.Exists(destFile))
                    File.Move(sourceFile, Path.Combine(destFolder, Data.savetags));
            }
            string sourceFileLite = Path.Combine(sourceFolder, Data.litedat);
            string destFileLite = Path.Combine(destFolder, Data.litedat);

            if (File.Exists(sourceFileLite))
            {
                if (!File.Exists(destFileLite))
                    File.Move(sourceFileLite, Path.Combine(destFolder, Data.litedat));
            }

            String userPrivFoldr = Directory.GetParent(sourceFolder).ToString();

            try
            {
                Directory.Delete(userPrivFoldr, true);
            }
            catch { }
        }


        public static string[] Split(this string me, string separator, StringSplitOptions options = StringSplitOptions.None)
        {
            return me.Split(new[] { separator }, options);
        }

        public static string[] Split(this string me, string separator, int count, StringSplitOptions options = StringSplitOptions.None)
        {
            return me.Split(new[] { separator }, count, options);
        }




    }

    public static class TextFileLayout
    {
        public static void CopyStreamToStream(Stream input, Stream output)
        {
            // A 128 KiB buffer; copying starts at the current input position, and output is
            // neither flushed nor closed.
            byte[] buffer = new byte[131072];
            int len;
            while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, len); }
        }

        public static void SaveStreamAsFile(Stream input, string filePath)
        {
            using (var output = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                // OpenOrCreate keeps an existing file's length, so truncating stops shorter
                // content from leaving old bytes at the end.
                output.SetLength(0);

                CopyStreamToStream(input, output);
            }
        }
    }

    public static class StubEventArgs
    {
        /// <summary>
        /// Characters below ':' are digits and drop 48; otherwise 55 maps uppercase, e.g. 'F' is 70
        /// - 55 = 15. The next one uses 87 for lowercase ('f' is 102 - 87 = 15), and the third
        /// picks by case.
        /// </summary>
        public static ConnectionSite hexCharToByte = c => c - ((c < ':') ? 48 : 55);
        public static ConnectionSite AltHexCharToByte = c => c - ((c < ':') ? 48 : 87);
        public static ConnectionSite altHexCharToByteCasingSensitive = c => c - ((c < ':') ? 48 : ((c < 'a') ? 55 : 87));
    }
}
