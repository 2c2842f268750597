/*
 * Turns incoming paths into cleaned local file paths and writes files to them, reporting failures
 * as DeviceAttribute exceptions. The splitting overload of ToggleRegistry breaks a path into
 * folder, name and extension and cleans each part. Cleaning drops non-spacing marks, replaces
 * characters the platform forbids in file names, and replaces "." and ".." segments. Other
 * overloads rejoin those parts, or place them under a root with optional group folders taken from
 * fhy. A numbered suffix then makes the path unique. The remaining overloads copy, move or
 * register files and turn the errors they catch into DeviceAttribute with a looked-up message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.Globalization;
using System.Threading.Tasks;
using System.Threading;
using System.Security.Cryptography;

namespace merged
{
    public static class ContextManager
    {
        /// <summary> Normalizes the string and drops its non-spacing marks</summary>
        /// <param name="text">string value to be cleaned</param>
        /// <returns>string type, the cleaned text</returns>
        public static string ToggleRegistry(string text)
        {
            // FormC composes base letters with their marks where a precomposed character exists,
            // so the loop below removes only marks left standalone after composition.
            string normalized = text.Normalize(NormalizationForm.FormC);
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < normalized.Length; i++)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(normalized[i]) != UnicodeCategory.NonSpacingMark)
                    builder.Append(normalized[i]);
            }

            return builder.ToString();
        }

        
        /// <summary>
        /// Rebuilds one string from the cleaned parts: the folder and a platform separator when the
        /// folder is non-empty, then the name, then the entry-2206 string and the extension.
        /// </summary>
        public static string ToggleRegistry(string path, ToolbarInvoker mode, bool isPlainName = false)
        {
            string folder; string name; string extension;
            ToggleRegistry(path, out folder, out name, out extension, mode, isPlainName);

            string result = "";

            if (folder != "") result += folder + Path.DirectorySeparatorChar;
            result += name;

            // The entry-2206 string is also added when the extension is empty but the input path
            // ends with that string, so a trailing one survives the round trip.
            if (extension != "" || path.EndsWith(PartitionFactory.ToggleRegistry(2206)))
                result += PartitionFactory.ToggleRegistry(2206) + extension;

            return result;
        }

        /// <summary>
        /// Splits a path into cleaned folder, name and extension outputs. With isPlainName the
        /// whole input is treated as the name, so any separators in it become '_' through
        /// ReplaceInvalidChars.
        /// </summary>
        public static void ToggleRegistry(string path, out string folder, out string name, out string extension, ToolbarInvoker mode, bool isPlainName = false)
        {
            char sourceSeparator = '/';
            char targetSeparator = Path.DirectorySeparatorChar;
            // Only userDataList mode reads '/' as the input separator; every other mode reads the
            // platform separator. Output folders are always joined with the platform separator.
            if (mode != ToolbarInvoker.userDataList)
            {
                sourceSeparator = targetSeparator;
            }

            string rawFolder, rawName, rawExtension;
            if (isPlainName)
            {
                rawFolder = "";
                rawExtension = "";
                rawName = path;
            }
            else
            {
                PartitionType.ToggleRegistry(path, out rawFolder, out rawName, out rawExtension, sourceSeparator);
            }

            // Name and extension get mark removal and invalid-character replacement only. They are
            // not truncated or passed to AdjustExtension, unlike the folder segments below.
            string cleanName = ReplaceInvalidChars(ToggleRegistry(rawName), false);
            string cleanExtension = ReplaceInvalidChars(ToggleRegistry(rawExtension), false);
            List<string> segments = new List<string>();

            bool isFirst = true;
            // RemoveEmptyEntries drops empty segments, so doubled separators collapse and a
            // leading separator is lost here; the rawFolder[0] check further down handles the
            // leading case.
            foreach (string segment in rawFolder.Split(new char[] { sourceSeparator }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Each segment goes through SanitizeFileName and then ReplaceDotSegment, so a
                // segment such as ".." becomes "__" and cannot step out of the target folder.
                // isFirst is true only for the first segment.
                segments.Add(ReplaceDotSegment(SanitizeFileName(segment, isFirst)));
                isFirst = false;
            }
            string joinedFolder = String.Join(targetSeparator.ToString(), segments.ToArray());

            string resultFolder;
            string resultExtension;
            // The name is checked for "." or ".." only when there is no extension, because a name
            // with an extension is never a bare dot segment.
            string resultName = KeepAsIs(cleanExtension == "" ? ReplaceDotSegment(cleanName) : cleanName);
            resultExtension = KeepAsIs(cleanExtension);
            resultFolder = KeepAsIs(joinedFolder);

            if (rawFolder.Length > 0)
            {
                // This checks for '/' whatever the mode. A raw folder starting with '/' gets the
                // entry-7960 string prepended, standing in for the leading separator dropped by
                // the split.
                if (rawFolder[0] == '/') resultFolder = PartitionFactory.ToggleRegistry(7960) + resultFolder;
            }

            name = resultName;
            folder = resultFolder;
            extension = resultExtension;
        }

        /// <summary>
        /// Cleans a single name with SanitizeFileName, treating it as a later segment (isFirst
        /// false).
        /// </summary>
        public static string BuildDisk(string name)
        {
            return SanitizeFileName(name, false);
        }

        private static string SanitizeFileName(string name, bool isFirst)
        {
            // Steps run in order: drop marks, truncate to at most 256 characters, apply
            // AdjustExtension, then replace invalid characters. Truncation happens before
            // AdjustExtension, so the adjusted ending can change the final length.
            string result = ToggleRegistry(name);

            //truncate filename to path limit:
            if (result.Length > 256)
                result = result.Substring(0, 256);

            AdjustExtension(ref result);

            return ReplaceInvalidChars(result, isFirst);
        }

        private static void AdjustExtension(ref string name)
        {
            // The comparison is case-insensitive through ToLower. On a match the last four
            // characters are replaced by the entry-75721 string, so the rule expects the matched
            // ending to be four characters long.
            if (name.ToLower().EndsWith(PartitionFactory.ToggleRegistry(75712))) name = name.Substring(0, name.Length - 4) + PartitionFactory.ToggleRegistry(75721);
        }

        private static string KeepAsIs(string value)
        {
            return value;
        }

        private static string ReplaceDotSegment(string segment)
        {
            // Only exact "." or ".." are replaced, by one '_' per dot; names such as "..a" pass
            // through unchanged.
            return segment == "." || segment == ".." ? new string('_', segment.Length) : segment;
        }

        private static string ReplaceInvalidChars(string name, bool isFirst)
        {
            // The invalid set depends on the platform, and '/' is in it everywhere, so a separator
            // inside a name becomes '_'. Each bad character maps to one '_', so the length is
            // kept.
            List<char> invalidChars = Path.GetInvalidFileNameChars().ToList();
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < name.Length; i++)
                builder.Append(invalidChars.Contains(name[i]) ? '_' : name[i]);

            return builder.ToString();
        }


        /// <summary>
        /// Returns the first candidate the exists predicate rejects. The unchanged path is tried
        /// first. After that, each try inserts the entry-75730 string and a counter at insertAt in
        /// the original path, with the counter running 0, 1, 2 and so on. For insertAt 3 on
        /// "abcXYZ" the tries are "abcXYZ", then "abc" + s + "0" + "XYZ", then the same with "1".
        /// </summary>
        public static string ToggleRegistry(string path, int insertAt, Predicate<string> exists)
        {
            int counter = 0;
            string result = path;

            while (exists(result))
            {
                result = path.Substring(0, insertAt) + PartitionFactory.ToggleRegistry(75730) + (counter++) + path.Substring(insertAt);
            }

            return result;
        }

        /// <summary>
        /// Splits value at its first '-' into a base and a suffix, then maps the base through a
        /// fixed table. Returns one element when there is no '-', or two elements (base and
        /// suffix).
        /// </summary>
        public static string[] fhy(string value, bool adjustExtension)
        {
            if (adjustExtension)
                AdjustExtension(ref value);

            string suffix = null;

            if (value.IndexOf('-') > -1)
            {
                // For "a-b-c" the suffix is "b-c" and the base is "a"; only the first '-' splits.
                suffix = value.Substring(value.IndexOf('-') + 1);
                value = value.Substring(0, value.IndexOf('-'));
            }

            MappingTable table = new MappingTable();

            table.Add(PartitionFactory.ToggleRegistry(75733), PartitionFactory.ToggleRegistry(75762), PartitionFactory.ToggleRegistry(75799));
            table.Add(PartitionFactory.ToggleRegistry(75812), PartitionFactory.ToggleRegistry(75861), PartitionFactory.ToggleRegistry(75910));
            table.Add(PartitionFactory.ToggleRegistry(75935), PartitionFactory.ToggleRegistry(75966), null);
            table.Add(PartitionFactory.ToggleRegistry(76005), PartitionFactory.ToggleRegistry(76024), null);
            table.Add(PartitionFactory.ToggleRegistry(29329), PartitionFactory.ToggleRegistry(76049), null);
            table.Add(PartitionFactory.ToggleRegistry(76072), PartitionFactory.ToggleRegistry(76101), null);
            table.Add(PartitionFactory.ToggleRegistry(76120), PartitionFactory.ToggleRegistry(76145), null);
            table.Add(PartitionFactory.ToggleRegistry(7423), PartitionFactory.ToggleRegistry(76158), null);
            table.Add(PartitionFactory.ToggleRegistry(76167), PartitionFactory.ToggleRegistry(76194), null);
            table.Add(PartitionFactory.ToggleRegistry(76209), PartitionFactory.ToggleRegistry(76238), null);
            table.Add(PartitionFactory.ToggleRegistry(76255), PartitionFactory.ToggleRegistry(76284), null);
            table.Add(PartitionFactory.ToggleRegistry(76301), PartitionFactory.ToggleRegistry(76328), null);
            table.Add(PartitionFactory.ToggleRegistry(76343), PartitionFactory.ToggleRegistry(76392), null);
            table.Add(PartitionFactory.ToggleRegistry(29306), PartitionFactory.ToggleRegistry(76431), null);
            table.Add(PartitionFactory.ToggleRegistry(76442), PartitionFactory.ToggleRegistry(76479), null);
            table.Add(PartitionFactory.ToggleRegistry(76506), PartitionFactory.ToggleRegistry(76527), null);
            table.Add(PartitionFactory.ToggleRegistry(76536), PartitionFactory.ToggleRegistry(76573), null);
            table.Add(PartitionFactory.ToggleRegistry(76608), PartitionFactory.ToggleRegistry(76655), null);
            table.Add(PartitionFactory.ToggleRegistry(76692), PartitionFactory.ToggleRegistry(76721), null);
            table.Add(PartitionFactory.ToggleRegistry(76738), PartitionFactory.ToggleRegistry(76765), null);

            // An entry with a non-null Extra merges that value into the suffix through
            // MenuScope.ToggleRegistry. This runs even when no '-' was found, in which case suffix
            // is still null.
            if (table.Contains(value))
            {
                string extra = table[value].Extra;
                if (extra != null)
                    suffix = MenuScope.ToggleRegistry(suffix, extra);
            }

            // A mapped base is replaced by its Target. An unmapped base ending in the entry-76776
            // string loses its last six characters, but only when it is longer than six.
            if (table.Contains(value))
                value = table[value].Target;
            else if (value.EndsWith(PartitionFactory.ToggleRegistry(76776)))
                if (value.Length > 6)
                    value = value.Substring(0, value.Length - 6);

            if (suffix != null)
                return new string[] { value, suffix };
            else
                return new string[] { value };
        }

        /// <summary>
        /// Builds a target path under root and returns it relative to root, made unique by the
        /// exists predicate. flat takes priority and leaves out both group and folder. Otherwise
        /// the group is left out when ignoreGroup is set or group is null. splitGroup turns fhy's
        /// one or two parts into nested folders; otherwise the group is one folder.
        /// </summary>
        public static string ToggleRegistry(string path, string group, string root, string subFolder, bool flat, bool ignoreGroup, bool splitGroup, Predicate<string> exists)
        {
            string folder; string name; string extension;
            ToggleRegistry(path, out folder, out name, out extension, ToolbarInvoker.userDataList);

            string target;
            // Without a subFolder, middle is a single separator between folder and name. With one,
            // it is the subFolder wrapped in separators.
            string middle = Path.DirectorySeparatorChar.ToString() ?? "";
            if (!String.IsNullOrEmpty(subFolder))
                middle = Path.DirectorySeparatorChar + subFolder + Path.DirectorySeparatorChar;

            if (flat)
                target = root + middle + name;
            else if (ignoreGroup || group == null)
                target = root + Path.DirectorySeparatorChar + folder + middle + name;
            else if (splitGroup)
                target = root + Path.DirectorySeparatorChar + String.Join(Path.DirectorySeparatorChar.ToString(), fhy(group, true)) + Path.DirectorySeparatorChar + folder + middle + name;
            else
                target = root + Path.DirectorySeparatorChar + group + Path.DirectorySeparatorChar + folder + middle + name;

            if (extension != "")
                extension = PartitionFactory.ToggleRegistry(2206) + extension;

            // insertAt is target.Length, so any counter goes between the name and the extension.
            // Every branch puts a separator right after root, so the returned string starts with
            // that separator.
            return ToggleRegistry(target + extension, target.Length, exists).Substring(root.Length);
        }

        class InnerOperationException : Exception
        {
            public InnerOperationException(string message, Exception inner) : base(message, inner) { }
        }

        /// <summary>
        /// Awaits RegisterDisk and rewraps each listed exception as a DeviceAttribute with its own
        /// looked-up message, keeping the original as the inner exception. Any exception not listed
        /// here propagates unchanged.
        /// </summary>
        public static async Task ToggleRegistry(AssistantProvider list, IconService package, string target, CancellationToken token)
        {
            try
            {
                await package.RegisterDisk(target, token);
            }
            catch (InvalidDataException ide)
            {
                throw new DeviceAttribute(PartitionFactory.ToggleRegistry(77385), ide);
            }
            catch (USB.AFCException dce)
            {
                // An AFCException with any other ErrorCode is rethrown with its original stack.
                if (dce.ErrorCode == USB.AFCError.ObjectNotFound)
                    throw new DeviceAttribute(PartitionFactory.ToggleRegistry(77448), dce);
                else
                    throw;
            }
            catch (FileNotFoundException fnfe)
            {
                // This catch must come before the IOException catch because FileNotFoundException
                // derives from IOException. C# rejects a derived catch placed after its base.
                throw new DeviceAttribute(PartitionFactory.ToggleRegistry(77519), fnfe);
            }
            catch (USB.USBMessageException ehe)
            {
                throw new DeviceAttribute(PartitionFactory.ToggleRegistry(77592), ehe);
            }
            catch (IOException ioe)
            {
                // IOException shares message 77592 with USBMessageException, so callers see the
                // same text for both.
                throw new DeviceAttribute(PartitionFactory.ToggleRegistry(77592), ioe);
            }
            catch (USB.DeviceDisconnectedException lce)
            {
                throw new DeviceAttribute(PartitionFactory.ToggleRegistry(77715), lce);
            }
            catch (System.UnauthorizedAccessException uae)
            {
                throw new DeviceAttribute(PartitionFactory.ToggleRegistry(77845), uae);
            }

            catch (CryptographicException e)
            {
                throw new DeviceAttribute(PartitionFactory.ToggleRegistry(77958), e);
            }
        }

        /// <summary>
        /// Copies or moves source to destination, creating the destination folder first and
        /// removing any existing file there.
        /// </summary>
        public static void ToggleRegistry(string source, string destination, bool move = false)
        {
            string targetPath = destination;
            System.IO.FileInfo targetFile;

            try
            {
                // The FileInfo constructor can reject an overlong path, so it is wrapped to report
                // the path in the message.
                targetFile = new System.IO.FileInfo(targetPath);
            }
            catch (PathTooLongException ptle)
            {
                throw new DeviceAttribute(PartitionFactory.ToggleRegistry(76789) + targetPath + PartitionFactory.ToggleRegistry(76836), ptle);
            }

            if (!Directory.Exists(targetFile.DirectoryName))
            {
                try
                {
                    DirectoryInfo di = Directory.CreateDirectory(targetFile.DirectoryName);
                }
                catch (UnauthorizedAccessException uae)
                {
                    throw new DeviceAttribute(PartitionFactory.ToggleRegistry(77024) + targetPath + PartitionFactory.ToggleRegistry(77043), uae);
                }
            }

            if (targetFile.Exists)
            {
                try
                {
                    // File.Copy and File.Move are called without overwrite, so an existing target
                    // must be deleted first or they would throw. Any failure to delete is reported
                    // with no inner exception.
                    targetFile.Delete();
                }
                catch (Exception)
                {
                    throw new DeviceAttribute(PartitionFactory.ToggleRegistry(77024) + targetPath + PartitionFactory.ToggleRegistry(77140));
                }
            }

            try
            {
                if (move)
                    System.IO.File.Move(source, destination);
                else
                    System.IO.File.Copy(source, destination);
            }
            catch (FileNotFoundException fnfe)
            {
                // Only FileNotFoundException from the copy or move is rewrapped; other IO errors
                // reach the caller as they are.
                throw new DeviceAttribute(PartitionFactory.ToggleRegistry(77217), fnfe);
            }
        }

        /// <summary>
        /// Passes the same exception to DialogQueue.FormatMenuItem twice, first with the uriList
        /// item and then with the entry-77260 string.
        /// </summary>
        public static void ToggleRegistry(Exception exception)
        {
            DialogQueue.FormatMenuItem(exception, DialogQueue.MenuItemList.uriList);
            DialogQueue.FormatMenuItem(exception, PartitionFactory.ToggleRegistry(77260));
        }

        /// <summary>
        /// A keyed lookup where each key maps to a target and an optional extra value; fhy builds a
        /// fresh one on each call.
        /// </summary>
        sealed class MappingTable : IEnumerable<MappingTable.Mapping>
        {

            public sealed class Mapping
            {
                public string Target;
                public string Extra;
            }

            Dictionary<string, Mapping> entries = new Dictionary<string, Mapping>();

            public void Add(string key, string target, string extra)
            {
                // Assigning through the indexer means adding a duplicate key replaces the earlier
                // mapping instead of throwing.
                entries[key] = new Mapping() { Target = target, Extra = extra };
            }

            public Mapping this[string key]
            {
                // A missing key throws KeyNotFoundException from the dictionary, so callers check
                // Contains first, as fhy does.
                get { return entries[key]; }
            }

            public bool Contains(string key)
            {
                return entries.ContainsKey(key);
            }

            /// <summary>
            /// Enumerates the mappings only, not the keys, in the dictionary's own order.
            /// </summary>
            public IEnumerator<Mapping> GetEnumerator()
            {
                return entries.Values.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return entries.Values.GetEnumerator();
            }
        }

        /// <summary>
        /// In the shown code only userDataList changes behaviour: it makes the splitter read '/' as
        /// the input separator.
        /// </summary>
        public enum ToolbarInvoker
        {
            lockCollection = 0,
            userDataList = 1,
        }
    }
}
