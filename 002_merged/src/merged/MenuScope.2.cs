using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
namespace merged
{
    public static partial class MenuScope
    {
        static Dictionary<AssistantService, string> lockCollection = new Dictionary<AssistantService, string>()
    {
      {
        AssistantService.lockCollection,
        PartitionFactory.ToggleRegistry(123955)
      },
      {
        AssistantService.userDataList,
        PartitionFactory.ToggleRegistry(307674)
      },
      {
        AssistantService.cancelHandle,
        PartitionFactory.ToggleRegistry(123964)
      }
    };
        static Dictionary<AssistantService, string> userDataList = new Dictionary<AssistantService, string>()
    {
      {
        AssistantService.lockCollection,
        PartitionFactory.ToggleRegistry(307687)
      },
      {
        AssistantService.userDataList,
        PartitionFactory.ToggleRegistry(307694)
      },
      {
        AssistantService.cancelHandle,
        PartitionFactory.ToggleRegistry(85985)
      }
    };

        public static void ToggleRegistry(string executable)
        {
            Process.Start(PartitionFactory.ToggleRegistry(307237) + executable);
        }

        public static bool fsh(string a)
        {
            return new Regex(PartitionFactory.ToggleRegistry(307252), RegexOptions.IgnoreCase).IsMatch(a);
        }

        /// <summary>
        /// Splits into chunks of n characters, and the last chunk holds the remainder. For example
        /// "abcdefg" with n=3 gives "abc", "def", "g". Empty input gives an empty array.
        /// </summary>
        public static string[] ToggleRegistry(string epsStr, int n)
        {
            List<string> stringList = new List<string>();
            for (int startIndex = 0; startIndex < epsStr.Length; startIndex += n)
            {
                int length = n;
                if (startIndex + length > epsStr.Length)
                    length = epsStr.Length - startIndex;
                stringList.Add(epsStr.Substring(startIndex, length));
            }
            return stringList.ToArray();
        }

        /// <summary>
        /// Strips every leading repeat of trimBy, so "--x" trimmed by "-" gives "x"; trailing and
        /// inner repeats stay.
        /// </summary>
        public static string ToggleRegistry(string trimThis, string trimBy)
        {
            string str = trimThis;
            while (str.StartsWith(trimBy))
                str = str.Substring(trimBy.Length);
            return str;
        }

        /// <summary>
        /// Two hex digits make one byte, and an odd trailing digit is dropped. For example "ABC"
        /// gives the single byte 0xAB. A non-hex pair throws FormatException.
        /// </summary>
        public static byte[] fsi(string hexString)
        {
            byte[] numArray = new byte[hexString.Length / 2];
            for (int index = 0; index < hexString.Length - 1; index += 2)
                numArray[index / 2] = Convert.ToByte(hexString.Substring(index, 2), 16);
            return numArray;
        }

        /// <summary>
        /// Returns false without starting anything when the file is missing, and false after
        /// logging when the start fails. Otherwise it blocks until the process exits.
        /// </summary>
        public static bool BuildDisk(string arg)
        {
            string fileName = PartitionFactory.ToggleRegistry(307506);
            if (!File.Exists(fileName))
                return false;
            // Double quotes in arg are backslash-escaped before it goes between the two fixed
            // parts; null counts as empty.
            string arguments = PartitionFactory.ToggleRegistry(307525) + (arg ?? string.Empty).Replace("\"", "\\\"") + PartitionFactory.ToggleRegistry(307550);
            try
            {
                Process.Start(fileName, arguments).WaitForExit();
                return true;
            }
            catch (Exception ex)
            {
                DialogQueue.FormatMenuItem(ex, "");
                return false;
            }
        }

        public static string BuildDisk()
        {
            return EditorOptions.CheckPage();
        }

        /// <summary>
        /// Returns false after logging on any registry error, including an absent key, with
        /// gpuNames holding whatever was gathered so far.
        /// </summary>
        public static bool ToggleRegistry(out List<string> gpuNames)
        {
            gpuNames = new List<string>();
            try
            {
                string name = PartitionFactory.ToggleRegistry(307589);
                foreach (string subKeyName in Registry.LocalMachine.OpenSubKey(name).GetSubKeyNames())
                {
                    // Names shorter than 4 characters are skipped so the slice of characters 1 to
                    // 3 below cannot run past the end.
                    if (subKeyName.Length >= 4 && subKeyName.StartsWith(PartitionFactory.ToggleRegistry(126308)) && subKeyName.Contains(PartitionFactory.ToggleRegistry(2206)))
                    {
                        string str = subKeyName.Substring(1, 3);
                        gpuNames.Add(str);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                DialogQueue.FormatMenuItem(ex, DialogQueue.MenuItemList.uriList);
                return false;
            }
        }

        public static System.Reflection.Assembly ToggleRegistry()
        {
            return System.Reflection.Assembly.GetEntryAssembly();
        }

        public enum AssistantService
        {
            lockCollection,
            userDataList,
            cancelHandle,
        }
    }
}
