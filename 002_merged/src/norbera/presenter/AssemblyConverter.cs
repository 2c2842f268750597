/*
 * Static helpers for the presenter layer. They cover text and number formatting (phone numbers,
 * byte sizes, time zones, relative dates), option flags and templates kept through
 * EditorOptions.Preferences, stream, file and zip utilities, byte search and replace, extension
 * checks against resource lists, firmware version comparisons, image resizing and EXIF
 * orientation, and a lazily built catalog that maps header version identifiers to kinds. Most
 * methods stand alone. Shared state is limited to parentReason (the remembered folder), the
 * shownErrors list guarded by errorLock, and the catalog singleton. Many option getters follow a
 * read-or-initialize pattern: when the stored value comes back null, they write a default and
 * return it.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Threading;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using iTunesBackupAPI;
using ExifLib;
using norbera.presenter.Properties;
using norbera.presenter.DataViewModels;
using merged;
using FileInfo = System.IO.FileInfo;
using FileStream = System.IO.FileStream;
using Bitmap = System.Drawing.Bitmap;
using IconService = merged.IconService;
using StoreStack = norbera.services.StoreStack;

namespace norbera.presenter
{
    public static class AssemblyConverter
    {
        /// <summary>
        /// Pattern loaded from resources; FreeBitmap reads capture groups 1 and 2 of its first
        /// match as two doubles.
        /// </summary>
        private static readonly Regex coordinateRegex = new Regex(Resources.AttachmentCoordinatePattern);
        private static readonly string firstOptionKey = Resources.FirstOptionKey;
        private static readonly string secondOptionKey = Resources.SecondOptionKey;
        private static readonly string thirdOptionKey = Resources.ThirdOptionKey;
        private static readonly string fourthOptionKey = Resources.FourthOptionKey;
        private static readonly string settingsFileTemplateKey = Resources.SettingsFileTemplateKey;
        private static readonly string targetFlasherTemplateKey = Resources.TargetFlasherTemplateKey;
        private static readonly string cacheDirTemplateKey = Resources.CacheDirTemplateKey;
        /// <summary>
        /// Folder remembered between calls to ReduceEmulator; the empty string means none is
        /// remembered. It is public, static and mutable, so any caller can change it.
        /// </summary>
        public static string parentReason = "";
        /// <summary>
        /// Unit labels indexed by the power of 1024 that DisableCondition computes: index 0 for
        /// plain bytes, index 1 for 1024-byte units, and so on.
        /// </summary>
        private static readonly string[] sizeUnits = new string[] { Resources.SizeUnit0, Resources.SizeUnit1, Resources.SizeUnit2, Resources.SizeUnit3, Resources.SizeUnit4, Resources.SizeUnit5, Resources.SizeUnit6, Resources.SizeUnit7, Resources.SizeUnit8 };
        private static Regex numberCleanupRegex = new Regex(Resources.NumberCleanupPattern);
        /// <summary>
        /// Holds every ErrorType whose notice PublishEmulator has already shown, so each notice
        /// appears at most once while the process runs. It is only read or changed while errorLock
        /// is held.
        /// </summary>
        private static List<ErrorType> shownErrors = new List<ErrorType>();
        private static object errorLock = new object();

        /// <summary>
        /// Returns false and does nothing unless the attachment type equals the position type. For
        /// a position attachment it returns true even when the text has no coordinate match; only
        /// the first match is used. Group text that double.Parse can't read throws FormatException,
        /// which isn't caught here.
        /// </summary>
        public static bool FreeBitmap(OptionsTable table)
        {
            if (table.userDataHandle != Resources.PositionAttachmentType)
            {
                return false;
            }
            string text = table.urlInitialized;
            MatchCollection matches = coordinateRegex.Matches(text);
            if (matches.Count > 0)
            {
                string firstValue = matches[0].Groups[1].ToString();
                string secondValue = matches[0].Groups[2].ToString();
                EditorOptions.PositionAttachmentExecutor.IncreaseFile(double.Parse(firstValue), double.Parse(secondValue));
            }
            return true;
        }

        /// <summary>
        /// Maps a note type to its grouping label. Only ICLOUD and LOCAL have their own labels;
        /// every other value gets the external label.
        /// </summary>
        public static string AttachClient(NoteType noteType)
        {
            switch (noteType)
            {
                case NoteType.ICLOUD:
                    return PresenterResources.ICloudGrouping;
                case NoteType.LOCAL:
                    return PresenterResources.DeviceGrouping;
                default:
                    return PresenterResources.ExternalGrouping;
            }
        }

        /// <summary>
        /// Reverse lookup with exact, case-sensitive string comparison. Any text equal to neither
        /// label, including null, yields EXTERNAL.
        /// </summary>
        public static NoteType CloneToolbox(string text)
        {
            if (text == PresenterResources.LocalGrouping)
            {
                return NoteType.LOCAL;
            }
            else if (text == PresenterResources.ICloudGrouping)
            {
                return NoteType.ICLOUD;
            }
            else
            {
                return NoteType.EXTERNAL;
            }
        }

        /// <summary>
        /// Splits value on delimiter and drops empty pieces. After Split no piece contains the
        /// delimiter, so each recursive call ends at once: an empty piece returns an empty list and
        /// any other piece returns itself. Example: "a,,b" with ',' gives "a", "", "b", and the
        /// result is ["a", "b"]. Leading and trailing delimiters vanish the same way. A null value
        /// throws from Contains.
        /// </summary>
        public static IEnumerable<string> UpdateFunction(string value, char delimiter)
        {
            if (value == "") return new List<string>();
            if (!value.Contains(delimiter)) return new List<string> { value };

            List<string> result = new List<string>();
            foreach (string old in value.Split(delimiter))
                result.AddRange(UpdateFunction(old, delimiter));
            return result;
        }

        /// <summary>
        /// A null number gives the empty string. Otherwise the cast to ulong drops the fraction
        /// before formatting, so 1536.7 becomes 1536, which formats as 1.5 of the unit at index 1.
        /// </summary>
        public static string JoinSelection(double? number)
        {
            if (number != null)
                return DisableCondition((ulong)number);
            return "";
        }

        /// <summary>
        /// True when at least one character is neither a decimal digit nor '+'. "+49123" gives
        /// false, "+49 123" gives true because of the space, and the empty string gives false.
        /// Char.IsDigit also accepts non-Latin decimal digits.
        /// </summary>
        public static bool CloseConfig(string value)
        {
            return value.Any(c => !Char.IsDigit(c) && c != '+');
        }

        /// <summary>
        /// Inserts dashes into digit strings according to length and leading digits. Only lengths
        /// 8, 10 and 11 are reformatted; every other length comes back unchanged.
        /// </summary>
        public static string SelectFile(string value)
        {
            //Most phones have the first 1,2, or 3 numbers followed by a:
            //space,-, or .
            if (value.Length <= 6)
                return value;
            // The length guard above leaves at least seven characters, so these prefix substrings
            // can't run past the end.
            string twodigit = value.Substring(0, 2);
            string threedigit = value.Substring(0, 3);
            string fourdigit = value.Substring(0, 5);
            // Eight-digit numbers: "08001234" becomes "0800-1234" and "18001234" becomes
            // "1800-12-34". Other eight-digit prefixes fall through and are returned unchanged.
            if (value.Length == 8)
            {
                if (value.Substring(0, 4) == "0800")
                    return string.Format("{0}-{1}", value.Substring(0, 4), value.Substring(4));
                if (value.Substring(0, 4) == "1800")
                    return string.Format("{0}-{1}-{2}", value.Substring(0, 4), value.Substring(4, 2), value.Substring(6));
            }
            // Ten-digit numbers: "0812345678" becomes "08123-45678" and "0180001234" becomes
            // "018000-1234"; other prefixes take the four-character form below.
            if (value.Length == 10)
            {
                if (value.Substring(0, 2) == "08")
                    return string.Format("{0}-{1}", value.Substring(0, 5), value.Substring(5));
                if (value.Substring(0, 6) == "018000")
                    return string.Format("{0}-{1}", value.Substring(0, 6), value.Substring(6));
                return string.Format("{0}-{1}", value.Substring(0, 4), value.Substring(5));
            }
            // Eleven-digit numbers starting with "08": when the third or the fourth digit is '1',
            // the split is five plus six, so "08115500655" becomes "08115-500655". Otherwise the
            // three-part form is used.
            if (value.Length == 11)
            {
                if (twodigit == "08")
                { // 08 ـ 1234 ـ 5678
                    if ((value[2] != '1') && (value[3] != '1'))
                        return string.Format("{0}-{1}-{2}", value.Substring(0, 4), value.Substring(3, 3), value.Substring(8));
                    // (08 ـ 11 5500 6555) or (08 ـ 12 5500 6555)
                    return string.Format("{0}-{1}", value.Substring(0, 5), value.Substring(5));
                }
                else if ((twodigit == "01") ||
                    (threedigit == "020") ||
                    (threedigit == "030") ||
                    (threedigit == "060") ||
                    (threedigit == "070"))
                    return string.Format("{0}-{1}-{2}", value.Substring(0, 3), value.Substring(2, 4), value.Substring(8));
                else if ((twodigit == "0500") || (twodigit == "0180"))
                    return string.Format("{0}-{1}-{2}", value.Substring(0, 4), value.Substring(3, 3), value.Substring(8));
                else
                {
                    // Any other eleven-digit number is split after five characters: "12345678901"
                    // becomes "12345-678901".
                    return string.Format("{0}-{1}", value.Substring(0, 5), value.Substring(5));
                }
            }
            return value; //we don't know what to do with it, just return it
        }

        /// <summary>
        /// Removes runs of the literal two-character sequences backslash-n and backslash-r, not
        /// real newline characters. The typed text a\r\nb becomes "ab".
        /// </summary>
        public static string SearchToolbar(string value)
        {
            return Regex.Replace(value, @"(?:\\[nr])+", string.Empty);
        }

        /// <summary>
        /// Given an update function and a collection of events which should be wait for,
        /// this method will execute each event in order and call back the given function.
        /// </summary>
        /// <param name="action">The callback which should be executed.</param>
        /// <param name="firstCallIndicator">An dummy string which should be passed as first argument (text) to the callback function.</param>
        /// <param name="values">Each element is an tuple where the first element is the event which should be waiting for. The second is its corresponding id for the second argument (id) to the callback function.</param>
        /// <returns>An action which stops all further callbacks.</returns>
        public static Action CloseEditor(Action<string> action,string firstCallIndicator = null, params Tuple<int, string>[] values)
        {
            // The callback runs synchronously once, before any event is awaited, so it always
            // receives at least this call; with no indicator it gets null.
            action(firstCallIndicator);
            // Private lock object shared by forceClose and the event handler. A stop request and a
            // firing event therefore can't interleave, and once force_exit is set, later firings
            // neither call back nor register the next event.
            object instance = new object();
            bool force_exit = false;
            int current_idx = 0;
            // Declared before it is assigned so that the handler lambda below can capture it and
            // call it recursively.
            Action process = null;
            Action forceClose = () =>
            {
                lock (instance)
                    force_exit = true;
            };
            // Runs under the lock. It passes the current tuple's Item2 to the callback, moves to
            // the next tuple and registers the next event. Each event is therefore awaited only
            // after the previous one has fired, in array order.
            ContextEventArgs userDataUpdated = new ContextEventArgs(() =>
            {
                lock (instance)
                {
                    if (!force_exit)
                    {
                        action(values[current_idx].Item2);

                        current_idx++;
                        //trigger the next event
                        process();
                    }
                }
            });

            process = () =>
            {
                // Stops once every tuple has been used. With an empty values array only the
                // initial call ever happens.
                if (values.Length > current_idx)
                {
                    Form helper = null;
                    // helper is assigned from the return value and used inside the callback, so
                    // after firing the callback can call ConnectLine (stop) on the object its own
                    // registration returned.
                    helper = DeviceToken.aku.threadHandler.SelectXmlFile(new LineLayout(() =>
                    {
                        userDataUpdated();
                        helper.ConnectLine();
                    }), values[current_idx].Item1);
                }
            };

            // Registers the first event; the returned action only sets the flag and does not
            // unregister an event that is already pending.
            process();
            return forceClose;
        }

        /// <summary>
        /// Read all bytes from an stream and returns them as an utf8 string.
        /// </summary>
        /// <param name="inputStream">Input stream which should be read</param>
        /// <returns>A string representing all characters from input stream.</returns>
        public static string UncheckSelection(this Stream inputStream)
        {
            // Copies from the stream's current position to its end. The input stream is left open,
            // and invalid UTF-8 bytes decode as replacement characters.
            using (MemoryStream mem = new MemoryStream())
            {
                inputStream.CopyTo(mem);
                return Encoding.UTF8.GetString(mem.ToArray());
            }
        }

        /// <summary>
        /// Builds up a http query from the given collection, whereas the key identifies
        /// the key and the value identifies its corresponding value.
        /// </summary>
        /// <param name="values">A collection, which should be build up for a HTTP GET / POST request.</param>
        /// <returns>The generated string which contains the http query for the given key and value collection.</returns>
        public static string JoinWindow(Dictionary<string, string> values)
        {
            // Pairs whose key or value is null or empty are skipped entirely. Example: {a:"1",
            // b:"", c:"x y"} gives "a=1&c=x%20y". Pair order follows the dictionary's enumeration
            // order, and an empty dictionary yields "".
            StringBuilder builder = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in values)
                if (pair.Key != null && pair.Key != "" && pair.Value != null && pair.Value != "")
                    builder.Append(AssemblyConverter.ReplacePartition(pair.Key)).Append("=").Append(AssemblyConverter.ReplacePartition(pair.Value)).Append("&");

            //The last & should be removed, because it could cause
            //some failures at some certain services.
            if (builder.Length > 0)
                builder.Length--;

            return builder.ToString();
        }

        /// <summary>
        /// Escapes the given text in chunks, because Uri.EscapeDataString can't handle
        /// long strings at once.
        /// </summary>
        /// <param name="text">Text which should be escaped and converted to url formatted.</param>
        /// <returns>The given text in unicode with url escaped values.</returns>
        private static string ReplacePartition(string text)
        {
            // Escapes in slices of at most 32765 characters and concatenates the results. A
            // 70000-character text is escaped as 32765, 32765 and 4470 characters. The empty
            // string gives "".
            string result = "";
            int loop = 0;

            while (loop < text.Length)
            {
                int length = Math.Min(text.Length - loop, 32765);
                result += Uri.EscapeDataString(text.Substring(loop, length));
                loop += length;
            }

            return result;
        }

        /// <summary>
        /// Select all elements from the given generic list that matches the conditional
        /// delegate from predicate. This function returns the fallback value
        /// if there is no element which meets the predicate.
        /// </summary>
        /// <typeparam name="A">Generic type A. The type of elements which are contained in the list.</typeparam>
        /// <param name="values">Input ienumerable.</param>
        /// <param name="predicate">A method which determines on generic passed type (A) whether it should return or not.</param>
        /// <param name="fallback">The value which should be returned, if there is no element which meets the predicate.</param>
        /// <returns>The element which meets the predicate as first element. Otherwise it will return the fallback.</returns>
        public static A OpenPlugin<A>(this IEnumerable<A> values, Func<A, bool> predicate, A fallback = default(A))
        {
            // Returns the first element that meets the predicate, or the fallback when there is
            // none, including for an empty source. Without a fallback argument, that is
            // default(A).
            IEnumerable<A> matches = values.Where(predicate);
            if (matches.Count() > 0)
                return matches.First();
            return fallback;
        }

        public static string GenerateComponent(string inp)
        {
            // Upper-cases only the first character, using the current culture, and leaves the rest
            // as is. An empty or null input throws.
            return string.Concat(Char.ToUpper(inp[0]), inp.Substring(1));
        }

        /// <summary>
        /// Null is answered here because the catalog's dictionary lookup would throw on a null key.
        /// Unknown identifiers yield null; known ones yield the name of their kind.
        /// </summary>
        public static string CloseComponent(string input)
        {
            if (input == null)
                return null;

            return AssemblyConverter.VersionCatalog.Instance[input];
        }

        /// <summary>
        /// The four template names, compared exactly, yield userDataHandle; any other value,
        /// including null, yields urlInitialized.
        /// </summary>
        public static Function ExitGroup(string firmware)
        {
            Function result = Function.urlInitialized;
            if (firmware == PresenterResources.DesktopTemplate || firmware == PresenterResources.DeviceTemplate || firmware == PresenterResources.HddTemplate || firmware == PresenterResources.WebTemplate)
            {
                result = Function.userDataHandle;
            }
            else
            {
                result = Function.urlInitialized;
            }
            return result;
        }

        /// <summary>
        /// Hands the path and checksum of an attribute built by DisposeFile back to the preferences
        /// store.
        /// </summary>
        public static MenuItemHelper ViewMenu(ToolboxAttribute fwRepository)
        {
            return EditorOptions.Preferences.PublishResource(fwRepository.urlInitialized, fwRepository.userDataHandle);
        }

        /// <summary>
        /// Takes the given path and reads its checksum.
        /// </summary>
        /// <param name="path">Path to the file which should be read.</param>
        /// <returns>The path together with its checksum.</returns>
        public static ToolboxAttribute DisposeFile(string path)
        {
            // The checksum is held as the SecureString returned for this path, next to the path
            // itself.
            System.Security.SecureString decodedChecksum = EditorOptions.Preferences.DisposeOutline(path);
            return new ToolboxAttribute
            {
                urlInitialized = path,
                userDataHandle = decodedChecksum
            };
        }

        /// <summary>
        /// Opens the given path and reads its bytes to returns them as byte array.
        /// </summary>
        /// <param name="path">The path of the file which should be read and returns as byte array.</param>
        /// <returns>The read data.</returns>
        public static byte[] RebuildBuilder(string path)
        {
            // The false argument and the resource value are passed through unchanged to the
            // preferences store, which does the reading.
            return EditorOptions.Preferences.CloneToolbox(path, false, PresenterResources.UpdateFunction);
        }

        /// <summary>
        /// Both BuildActivator and RebuildPath run this before their lookups. The returned flag is
        /// not passed on to callers.
        /// </summary>
        public static void DeployProcess(string path)
        {
            bool done = EditorOptions.Preferences.LoadActivity(path, PresenterResources.UpdateFunction);
        }

        /// <summary>
        /// Writes the given content into a file at the given path.
        /// </summary>
        /// <param name="path">The path where the data should be stored.</param>
        /// <param name="data">The data which will be written to the given path.</param>
        public static void DeleteBuilder(string path, byte[] data)
        {
            bool done = EditorOptions.Preferences.UpdateFunction(path, data, false, PresenterResources.UpdateFunction);
        }

        /// <summary>
        /// Prepares the path first, then looks it up only when it is a supported name. Unsupported
        /// paths get a result with urlInitialized false and the resource message.
        /// </summary>
        public static MenuItemHelper BuildActivator(string path)
        {
            StoreStack helper = EditorOptions.Preferences;

            DeployProcess(path);
            if (ToggleActivator(path))
            {
                return helper.JoinCommand(path);
            }
            return new MenuItemHelper
            {
                urlInitialized = false,
                userDataHandle = Resources.AssemblyConverter__CheckLocalFile__0
            };
        }

        /// <summary>
        /// Same preparation as BuildActivator, but without the supported-name check.
        /// </summary>
        public static MenuItemHelper RebuildPath(string path)
        {
            StoreStack helper = EditorOptions.Preferences;
            DeployProcess(path);
            return helper.QuoteBookmark(path);
        }

        /// <summary>
        /// Returns whether the given path is one of the supported names or not.
        /// </summary>
        /// <param name="path">The path which should be checked.</param>
        /// <returns>True if it is supported, otherwise false.</returns>
        public static bool ToggleActivator(string path)
        {
            // Null paths are rejected. The comparison ignores case by lower-casing both sides, and
            // null entries in the supported list are skipped.
            if (path == null)
                return false;

            foreach (string name in EditorOptions.Preferences.DeleteBitmap())
            {
                if (name != null)
                {
                    if (path.ToLower() == name.ToLower())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns a list which contains all supported names.
        /// </summary>
        /// <returns>List of supported names.</returns>
        public static string[] FreeCommand()
        {
            // Turns a null list into an empty array, so callers can always enumerate the result.
            string[] values = EditorOptions.Preferences.DeleteBitmap();
            if (values == null)
                values = new string[0];
            return values;
        }

        /// <summary>
        /// Read-or-initialize flag. A null read means the key has never been stored, so false is
        /// written and returned, and later reads get a stored value. ResolvePane behaves the same
        /// way.
        /// </summary>
        public static bool CleanConnection()
        {
            bool? result = EditorOptions.Preferences.AttachClient(AssemblyConverter.firstOptionKey, false, null);
            if (result.HasValue)
                return result == true;
            EditorOptions.Preferences.FreeBitmap(AssemblyConverter.firstOptionKey, false, false, null);
            return false;
        }

        /// <summary>
        /// Setter for the flag read by CleanConnection; the other setters pair with their getters
        /// in the same way.
        /// </summary>
        public static void DisableGroup(bool value)
        {
            EditorOptions.Preferences.FreeBitmap(AssemblyConverter.firstOptionKey, value, false, null);
        }

        public static bool ResolvePane()
        {
            bool? result = EditorOptions.Preferences.AttachClient(AssemblyConverter.secondOptionKey, false, null);
            if (result.HasValue)
                return result == true;
            EditorOptions.Preferences.FreeBitmap(AssemblyConverter.secondOptionKey, false, false, null);
            return false;
        }

        public static void SaveStore(bool value)
        {
            EditorOptions.Preferences.FreeBitmap(AssemblyConverter.secondOptionKey, value, false, null);
        }

        /// <summary>
        /// Same pattern as CleanConnection, but an unset key defaults to true. ListForm behaves the
        /// same way.
        /// </summary>
        public static bool CloneOutline()
        {
            bool? result = EditorOptions.Preferences.AttachClient(AssemblyConverter.thirdOptionKey, false, null);
            if (result.HasValue)
                return result == true;
            EditorOptions.Preferences.FreeBitmap(AssemblyConverter.thirdOptionKey, true, false, null);
            return true;
        }

        public static void PublishGroup(bool value)
        {
            EditorOptions.Preferences.FreeBitmap(AssemblyConverter.thirdOptionKey, value, false, null);
        }

        public static bool ListForm()
        {
            bool? result = EditorOptions.Preferences.AttachClient(AssemblyConverter.fourthOptionKey, false, null);
            if (result.HasValue)
                return result == true;
            EditorOptions.Preferences.FreeBitmap(AssemblyConverter.fourthOptionKey, true, false, null);
            return true;
        }

        public static void ResolveProject(bool value)
        {
            EditorOptions.Preferences.FreeBitmap(AssemblyConverter.fourthOptionKey, value, false, null);
        }

        /// <summary>
        /// Read-or-initialize for a string template. On the first read the resource default is
        /// stored and returned, so the stored value and the returned value agree. SplitCommand and
        /// ListTextFile use the same pattern with their own keys.
        /// </summary>
        public static string OpenServer()
        {
            string val = EditorOptions.Preferences.AddDomain(AssemblyConverter.settingsFileTemplateKey, false, null);
            if (val != null)
                return val;

            EditorOptions.Preferences.UncheckEditor(AssemblyConverter.settingsFileTemplateKey, Resources.AssemblyConverter__GetDeviceSettingsFileTemplate__0, false, null);
            return Resources.AssemblyConverter__GetDeviceSettingsFileTemplate__0;
        }

        /// <summary>
        /// Overwrites the stored template that OpenServer reads.
        /// </summary>
        public static void RegisterDisk(string value)
        {
            EditorOptions.Preferences.UncheckEditor(AssemblyConverter.settingsFileTemplateKey, value, false, null);
        }

        public static string SplitCommand()
        {
            string val = EditorOptions.Preferences.AddDomain(AssemblyConverter.targetFlasherTemplateKey, false, null);
            if (val != null)
                return val;

            EditorOptions.Preferences.UncheckEditor(AssemblyConverter.targetFlasherTemplateKey, Resources.AssemblyConverter__GetDeviceTargetFllasherTemplate__0, false, null);
            return Resources.AssemblyConverter__GetDeviceTargetFllasherTemplate__0;
        }

        public static void IncreaseAssistant(string value)
        {
            EditorOptions.Preferences.UncheckEditor(AssemblyConverter.targetFlasherTemplateKey, value, false, null);
        }

        public static string ListTextFile()
        {
            string val = EditorOptions.Preferences.AddDomain(AssemblyConverter.cacheDirTemplateKey, false, null);
            if (val != null)
                return val;

            EditorOptions.Preferences.UncheckEditor(AssemblyConverter.cacheDirTemplateKey, Resources.AssemblyConverter__GetDeviceCacheDirTemplate__0, false, null);
            return Resources.AssemblyConverter__GetDeviceCacheDirTemplate__0;
        }

        public static void DisposeMemory(string value)
        {
            EditorOptions.Preferences.UncheckEditor(AssemblyConverter.cacheDirTemplateKey, value, false, null);
        }

        /// <summary>
        /// Returns the default temporary package storage path
        /// </summary>
        /// <param name="isFrameworkRequest">Checks also whether the files of the folder can be listed</param>
        public static string OrderReference(bool isFrameworkRequest)
        {
            // Candidate folders are the platform's folders that exist on disk. A folder whose
            // symbolic link target doesn't exist is dropped; a folder with no link handler or no
            // target is kept. The first remaining folder in source order is returned, or null when
            // none is left.
            try
            {
                // Where is deferred, so existence checks run again on each Any and First. An
                // UnauthorizedAccessException raised during those runs is caught by the outer
                // handler; other exceptions propagate.
                IEnumerable<string> folders = DeviceToken.aku.platform.NavigateDisk.Where(Directory.Exists);

                if (!folders.Any())
                    return null;

                IEnumerable<string> usableFolders = folders.Where(folder =>
                {
                    NetworkDictionary links = EditorOptions.SymbolicHandler;
                    DirectoryInfo target = links == null ? null : links.UncheckEditor(new DirectoryInfo(folder)).userDataHandle;
                    if (target != null)
                        return Directory.Exists(target.FullName);
                    return true;
                });

                if (!usableFolders.Any())
                    return null;

                string returnFolder = usableFolders.First();

                // Listing the files only tests read access; the array is discarded. Denied access
                // returns null instead of the folder.
                if (isFrameworkRequest)
                {
                    try
                    {
                        FileInfo[] fwPackages = new DirectoryInfo(returnFolder).GetFiles();
                    }
                    catch (System.UnauthorizedAccessException)
                    {
                        return null;
                    }
                }

                return returnFolder;
            }
            catch (System.UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Opens the temporary package storage folder or shows a warning
        /// if there is none.
        /// </summary>
        public static void BatchBuildStream()
        {
            // Reports the progress label before resolving the folder. Process.Start hands the
            // folder path to the shell to open.
            EditorOptions.Tracker.ConnectLine(Resources.CheckPackages__CallbackLabel__0, Resources.CheckPackages__Downloading,"",-1);
            string tempReferenceFolderPath = OrderReference(false);
            if (tempReferenceFolderPath != null)
            {
                System.Diagnostics.Process proc = System.Diagnostics.Process.Start(tempReferenceFolderPath);
            }
            else
            {
                // The path passed to Format here is always null, which Format renders as an empty
                // string. The dialog's result is not used.
                int val = EditorOptions.ShowMessageView.Invoke(new DiskQueue(Resources.DisplayWarningTempReferenceFolderPathIsNull__Title, string.Format(Resources.DisplayWarningTempReferenceFolderPathIsNull__Message, tempReferenceFolderPath), null, null, null));
            }
        }

        /// <summary>
        /// Returns the folder which should be used, asking the user for it if needed.
        /// </summary>
        /// <param name="folder">The chosen folder.</param>
        /// <param name="forceSelectionDialog">Whether the selection dialog should be shown.</param>
        public static bool ReduceEmulator(out string folder, bool forceSelectionDialog)
        {
            // The remembered folder is reused only when no dialog is forced and it still exists.
            // Otherwise the dialog opens with parentReason as its starting point.
            bool returnValue = true;
            if (!forceSelectionDialog && AssemblyConverter.parentReason != "" && Directory.Exists(AssemblyConverter.parentReason))
            {
                folder = AssemblyConverter.parentReason;
            }
            else
            {
                returnValue = DeviceToken.aku.uiFactory.DisposeOutline(out folder, AssemblyConverter.parentReason, Resources.ChooseFolder__DialogText);
            }
            // Only a forced dialog stores its outcome. A dialog shown because no valid folder was
            // remembered doesn't update parentReason, and a forced dialog stores folder even when
            // it returns false.
            if (forceSelectionDialog)
            {
                AssemblyConverter.parentReason = folder;
            }
            return returnValue;
        }

        public static string SplitNetwork(DateTime firmware)
        {
            // The offset belongs to the local zone at that instant, so daylight saving is taken
            // into account.
            TimeSpan timeZoneOffset = TimeZone.CurrentTimeZone.GetUtcOffset(firmware.ToLocalTime());

            int hours = timeZoneOffset.Hours, minutes = timeZoneOffset.Minutes;
            bool negative = (hours < 0) || (minutes < 0);

            // Worked cases: an offset of +2:00 passes "+" and 2. An offset of -5:00 passes "" and
            // -5, because the hour carries its own sign. An offset of -5:30 passes MinusSign and
            // "05:30", because the custom "hh\:mm" format prints no sign.
            if (hours == 0 && minutes == 0)
            {
                return Resources.CompareTimeZone__UTC;
            }
            else if ((hours != 0) && (minutes == 0))
            {
                return string.Format(Resources.GetTimeZone__UTC, negative ? "" : "+", hours);
            }
            else
            {
                return string.Format(Resources.GetTimeZone__UTC,
                    negative ? Resources.MinusSign : "+", timeZoneOffset.ToString(@"hh\:mm"));
            }
        }

        public static void Sort(ClientOptions info, out string productUrl, out string strProductSearchDescrUrl)
        {
            // For the catalog provider with either primary catalog prefix, the product URL is the
            // fixed international prefix; in every other case it is userDataHandle. A null
            // urlInitialized throws.
            if ((info.urlInitialized.StartsWith(PresenterResources.CatalogSecureUrlPrefix) || info.urlInitialized.StartsWith(PresenterResources.CatalogUrlPrefix))
                && info.userDataHandle == PresenterResources.CatalogProviderName)
            {
                productUrl = PresenterResources.IntlConfigUrlPrefix;
            }
            else
            {
                productUrl = info.userDataHandle;
            }

            // The BuildDate prefix is prepended only for the catalog provider and only when the
            // URL starts with one of the four catalog prefixes; otherwise the URL is passed on
            // unchanged.
            string prefix = "";
            if ((info.urlInitialized.StartsWith(PresenterResources.CatalogSecureUrlPrefix) || info.urlInitialized.StartsWith(PresenterResources.CatalogUrlPrefix)
                || info.urlInitialized.StartsWith(PresenterResources.AlternateCatalogSecureUrlPrefix) || info.urlInitialized.StartsWith(PresenterResources.AlternateCatalogUrlPrefix))
                && info.userDataHandle == PresenterResources.CatalogProviderName)
            {
                prefix = PresenterResources.BuildDate;
            }
            string val = prefix + info.urlInitialized;
            strProductSearchDescrUrl = val;
        }

        /// <summary>
        /// Splits a path into proper DIRECTORY-COMPONENTS.
        /// </summary>
        /// <param name="type">The path</param>
        /// <param name="isFiles">IF TRUE, THE PATH ALSO CONTAINS FILES -> INCLUDE FILES!</param>
        /// <returns>An array containing all path components as single, proper paths.</returns>
        public static string[] ClearOutline(string type, bool isFiles = true)
        {
            // Builds each ancestor path by joining the first i segments. "a/b/c" gives "a", "a/b"
            // when isFiles is true, and adds "a/b/c" when it is false. A leading slash gives an
            // empty first entry: "/a/b" yields "" and "/a".
            string[] raw_path = type.Split('/');
            List<string> path = new List<string>();
            for (int i = 1; i < raw_path.Length + (isFiles ? 0 : 1); i++)
                path.Add(string.Join("/", raw_path, 0, i));
            return path.ToArray();
        }

        #region Local update file detector

        /// <summary>
        /// Performs checks to verify whether a local update is valid or not
        /// </summary>
        /// <param name="rawFilePath">The path to a file of the local update</param>
        /// <param name="updateFilePath">The directory of the given file</param>
        /// <returns>True if all required files of the update exist in that directory</returns>
        private static bool CheckLocalFile(string rawFilePath, out string updateFilePath)
        {
            // All four companion files must sit in the same directory as the given file.
            // updateFilePath is set even when the check fails.
            string[] filesToFind =
            {
                Resources.CompanionMessageClient,
                Resources.CompanionMessageClientHandlers,
                Resources.CompanionMessageClientJson,
                Resources.CompanionMessageServer
            };

            updateFilePath = Path.GetDirectoryName(rawFilePath);

            foreach (string s in filesToFind)
            {
                if (!File.Exists(Path.Combine(updateFilePath, s)))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The order matters. A file whose first line carries the plugin script marker is
        /// classified first, then a full set of companion files, split by the flag read from that
        /// directory. Anything else is childOutput. The first check opens the file, so a missing
        /// path throws.
        /// </summary>
        public static AssemblyConverter.NetworkSettings UnregisterStore(string path)
        {

            if (UnregisterComponent(path))
                return AssemblyConverter.NetworkSettings.urlInitialized;

            string updateFilePath;
            if (CheckLocalFile(path, out updateFilePath))
            {
                if (!new EditorType(updateFilePath).lastTimer.pathToken)
                    return AssemblyConverter.NetworkSettings.idHandle;
                else
                    return AssemblyConverter.NetworkSettings.userDataHandle;
            }

            return AssemblyConverter.NetworkSettings.childOutput;
        }


        #endregion

        #region Image Processors

        /// <summary>
        /// Returns a resized copy of the specified Image instance
        /// </summary>
        /// <param name="img">The image which you want an rendered version of</param>
        /// <param name="size">The new size</param>
        /// <returns>Returns the edited image</returns>
        public static Image ReduceProcess(Image img, Size size)
        {
            // Stretches the image to exactly the given size without keeping its aspect ratio. The
            // source image isn't disposed, and the caller owns the returned bitmap.
            int width = size.Width;
            int height = size.Height;
            // Create a Bitmap of the correct size
            Bitmap bmp = new Bitmap(width, height);
            // Manipulate the Bitmap object by getting its graphics context
            using (Graphics grp = Graphics.FromImage(bmp))
            {
                // Set interpolation mode, etc.
                grp.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                grp.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                grp.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                grp.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                // Copy the image into the bitmap with the provided size
                grp.DrawImage(img, new Rectangle(0, 0, width, height));
            }
            return bmp;
        }

        /// <summary>
        /// Lazy filter: the predicate runs only while the result is enumerated, and again on every
        /// enumeration.
        /// </summary>
        public static IEnumerable<A> NavigatePane<A>(IEnumerable<A> values, Predicate<A> predicate)
            where A : class
        {
            foreach (A value in values)
            {
                if (predicate(value))
                    yield return value;
            }
        }

        /// <summary>
        /// Returns the first match, or null when there is none (A is a class). Enumeration stops at
        /// the first match.
        /// </summary>
        public static A CopyForm<A>(IEnumerable<A> values, Predicate<A> predicate)
        where A : class
        {
            foreach (A value in values)
            {
                if (predicate(value))
                    return value;
            }
            return default(A);
        }

        /// <summary>
        /// Non-generic any-match that stops at the first true. An empty sequence gives false.
        /// </summary>
        public static bool CheckConnection(IEnumerable values, Predicate<Object> predicate)
        {
            foreach (Object value in values)
            {
                if (predicate(value))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// All-match that stops at the first false. An empty sequence gives true, since no element
        /// fails.
        /// </summary>
        public static bool BuildIcon<A>(IEnumerable<A> values, Predicate<A> predicate)
        {
            foreach (A value in values)
            {
                if (!predicate(value))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Lazy projection of each element through the given function, in source order.
        /// </summary>
        public static IEnumerable<T1> CloneSelection<A, T1>(IEnumerable<A> values, Func<A, T1> predicate)
        {
            foreach (A value in values)
            {
                yield return predicate(value);
            }
        }

        public delegate A ProjectList<A, T1>(T1 input);

        /// <summary>
        /// Eager projection into a new array of the same length, with index i taken from input[i].
        /// A null input throws.
        /// </summary>
        public static A[] AttachFile<A, T1>(T1[] input, AssemblyConverter.ProjectList<A, T1> f)
        {
            A[] output = new A[input.Length];

            for (int inputI = 0; inputI < input.Length; ++inputI)
            {
                output[inputI] = f(input[inputI]);
            }

            return output;
        }

        #region Techniques

        public static IEnumerable<A> ShowEditor<A>(Type target, bool deriveInheritance)
             where A : Attribute
        {
            // GetCustomAttributes is asked only for type A, so the cast can't fail. Inherited
            // attributes are included when deriveInheritance is true.
            foreach (Object custAttr in target.GetCustomAttributes(typeof(A), deriveInheritance))
            {
                yield return (A)custAttr;
            }
        }

        #endregion

        /// <summary>
        /// Compares the dates of the two DateTime objects
        /// to check, if they are equal.
        /// </summary>
        /// <param name="start">First DateTime object</param>
        /// <param name="other">Other DateTime object</param>
        /// <returns>True if the dates are equal, otherwise false</returns>
        private static bool EnableMenuItem(DateTime start, DateTime other)
        {
            // Compares only the calendar date and ignores time and Kind, so both values must
            // already be in the same zone; RegisterVector converts to local time first.
            return (other.Day == start.Day && other.Month == start.Month && other.Year == start.Year);
        }

        /// <summary>
        /// Checks if the given DateTime object is one day older than DateTime.Now
        /// </summary>
        /// <param name="other">Other DateTime object</param>
        /// <returns>True if it is DateTime.Now - 1 Day, otherwise false</returns>
        private static bool InsertPartition(DateTime other)
        {
            // Yesterday is taken relative to the current local clock.
            DateTime yesterday = DateTime.Now.AddDays(-1);
            return EnableMenuItem(other, yesterday);
        }

        public static double DisableDomain(DateTime start, DateTime other)
        {
            // Signed and fractional: 90 minutes later gives 1.5, and an earlier other gives a
            // negative number.
            TimeSpan diff = (other - start);
            return diff.TotalHours;
        }

        /// <summary>
        /// Returns the time including the day (today, ...) and the time,
        /// or the full date with the timezone (+01:00)
        /// </summary>
        /// <param name="title">DateTime object which should be formatted</param>
        /// <param name="showSplit">Show the full date with the timezone part (+01:00, -02:00 etc.)</param>
        /// <returns>The formatted time</returns>
        public static string RegisterVector(DateTime title, bool showSplit)
        {
            // Values already local are unchanged; ToLocalTime treats Unspecified values as UTC.
            title = title.ToLocalTime();

            if (showSplit)
            {
                return title.ToString("f") + " " + SplitNetwork(title);
            }

            // Today is tested before yesterday, and both before the year test. On 1 January, a
            // time from 31 December therefore still gets the yesterday label rather than the
            // short-date form.
            if (EnableMenuItem(title, DateTime.Now))
            {
                return Resources.TimeDate_Today + title.ToString("t");
            }
            else if (InsertPartition(title))
            {
                return Resources.TimeDate_Yesterday + title.ToString("t");
            }
            else if (title.Year == DateTime.Now.Year)
            {
                return title.ToString("m");
            }
            else
            {
                return title.ToString("d");
            }
        }

        /// <summary>
        /// Returns the formatted time like RegisterVector(DateTime, bool),
        /// using the timezone option from the settings.
        /// </summary>
        /// <param name="time">DateTime object which should be formatted</param>
        /// <returns>The formatted time</returns>
        public static string RegisterVector(DateTime time)
        {
            // Passes the stored timezone option as showSplit.
            return RegisterVector(time, DeviceToken.ald.AttachClient);
        }

        /// <summary>
        /// Splits an URL into proper PATH-COMPONENTS.
        /// </summary>
        /// <param name="url">URL</param>
        /// <returns>An array containing all path components as single, proper paths.</returns>
        public static string[] ClearOutline(string url)
        {
            string[] raw_path = url.Split('/');
            List<string> path = new List<string>();
            for (int i = 1; i < raw_path.Length; i++)
                path.Add(string.Join("/", raw_path, 0, i));
            return path.ToArray();
        }

        /// <summary>
        /// Blocks on the asynchronous stream. Any exception, including an AggregateException from
        /// Result, yields false, and only about the first kilobyte is inspected for the marker.
        /// </summary>
        public static bool TestDockingPane(ClientOptions url)
        {
            try
            {
                using (Stream s = url.DisableGroup(CancellationToken.None).Result)
                {
                    return UnregisterComponent(s);
                }

            }
            catch
            {
                return false;
            }
        }

        public static bool ResolveContext(string path)
        {
            return NavigateMenu(new List<string> { Resources.ContextExtension1, Resources.ContextExtension2, Resources.ContextExtension3, Resources.ContextExtension4, Resources.ContextExtension5, Resources.ContextExtension6, Resources.ContextExtension7, Resources.ContextExtension8, Resources.ContextExtension9, Resources.ContextExtension10, Resources.ContextExtension11, Resources.ContextExtension12, Resources.ContextExtension13, Resources.ContextExtension14, Resources.ContextExtension15, Resources.ContextExtension16, Resources.ContextExtension17, Resources.ContextExtension18, Resources.ContextExtension19, Resources.ContextExtension20, Resources.ContextExtension21, Resources.ContextExtension22, Resources.ContextExtension23, Resources.ContextExtension24, Resources.ContextExtension25, Resources.ContextExtension26, Resources.ContextExtension27, Resources.ContextExtension28, Resources.ContextExtension29, Resources.ContextExtension30, Resources.ContextExtension31, Resources.ContextExtension32, Resources.ContextExtension33, Resources.ContextExtension34, Resources.ContextExtension35, Resources.ContextExtension36, Resources.ContextExtension37, Resources.ContextExtension38, Resources.ContextExtension39, Resources.ContextExtension40, Resources.ContextExtension41, Resources.ContextExtension42, Resources.ContextExtension43, Resources.ContextExtension44, Resources.ContextExtension45, Resources.ContextExtension46, Resources.ContextExtension47, Resources.ContextExtension48, Resources.ContextExtension49, Resources.ContextExtension50, Resources.ContextExtension51, Resources.ContextExtension49, Resources.ContextExtension52, Resources.ContextExtension53, Resources.ContextExtension54, Resources.ContextExtension55, Resources.ContextExtension56, Resources.ContextExtension57, Resources.ContextExtension58, Resources.ContextExtension59, Resources.ContextExtension60, Resources.ContextExtension61, Resources.ContextExtension62, Resources.ContextExtension63, Resources.ContextExtension64, Resources.ContextExtension65, Resources.ContextExtension66, Resources.ContextExtension67, Resources.ContextExtension68, Resources.ContextExtension69, Resources.ContextExtension70, Resources.ContextExtension71 }, path);
        }

        public static bool ClearStore(string path)
        {
            return NavigateMenu(new List<string> { Resources.StoreExtension1, Resources.StoreExtension2, Resources.StoreExtension3, Resources.StoreExtension4, Resources.StoreExtension5, Resources.StoreExtension6, Resources.StoreExtension7, Resources.StoreExtension8, Resources.StoreExtension9, Resources.StoreExtension10, Resources.StoreExtension11, Resources.StoreExtension12, Resources.StoreExtension12, Resources.StoreExtension13, Resources.StoreExtension14, Resources.ContextExtension31, Resources.StoreExtension15, Resources.StoreExtension16, Resources.ContextExtension17, Resources.ContextExtension17, Resources.StoreExtension17, Resources.StoreExtension17, Resources.StoreExtension17, Resources.StoreExtension18, Resources.StoreExtension19, Resources.StoreExtension20, Resources.StoreExtension21, Resources.StoreExtension22 }, path);
        }

        public static bool NavigateMenu(List<string> ext, string path)
        {
            // Leading dots are trimmed so that a name like ".profile" has no extension.
            // "archive.tar.GZ" yields "gz" and "name." yields "". The lowercased extension is
            // matched exactly, so list entries must be lowercase to match.
            string realExtension = path.TrimStart('.');
            int pos = realExtension.LastIndexOf('.');
            string extension = "";
            if (pos > -1)
            {
                if (pos < realExtension.Length - 1)
                {
                    extension = realExtension.Substring(pos + 1);
                }
            }
            return ext.Contains(extension.ToLower());
        }

        public static bool FindOutline(string path)
        {
            // A single-entry extension check built on NavigateMenu; ReplaceBookmark does the same
            // with two entries.
            bool result = NavigateMenu(new List<string>() { Resources.CabExtension }, path);
            return result;
        }

        public static bool ReplaceBookmark(string path)
        {
            bool result = NavigateMenu(new List<string> { Resources.LurDownloadDiag__CapBrowse__2, Resources.LurDownloadDiag__CapBrowse__3 }, path);
            return result;
        }

        public static bool UnregisterComponent(Stream s)
        {
            // Reads at most about 1024 bytes before testing for the marker.
            return UncheckPartition(ConnectControl(s, 1024));
        }

        /// <summary>
        /// Only the first line is tested. For an empty file ReadLine returns null, and the
        /// StartsWith call in UncheckPartition then throws.
        /// </summary>
        public static bool UnregisterComponent(string path)
        {
            string firstLine;
            using (StreamReader sr = File.OpenText(path))
            {
                firstLine = sr.ReadLine();
                sr.Close();
            }

            return UncheckPartition(firstLine);
        }

        private static bool UncheckPartition(String source)
        {
            return source.StartsWith(Resources.PluginScriptLibraryContent);
        }

        /// <summary>
        /// Copies in 1 KB chunks until Read returns 0. If either stream is null nothing happens;
        /// neither stream is closed or rewound.
        /// </summary>
        public static void BatchBuildCondition(Stream input, Stream output)
        {
            if (output == null || input == null)
                return;
            byte[] buffer = new byte[1024];
            int len;
            while ((len = input.Read(buffer, 0, 1024)) > 0)
            {
                output.Write(buffer, 0, len);
            }
        }

        /// <summary>
        /// Reads everything from the current position and decodes it as UTF-8. A null stream gives
        /// the empty string.
        /// </summary>
        public static string ConnectControl(Stream s)
        {
            if (s == null)
            {
                return "";
            }
            byte[] buffer = new byte[1024];
            Stream total = new MemoryStream();
            int len;
            while ((len = s.Read(buffer, 0, 1024)) > 0)
            {
                total.Write(buffer, 0, len);
            }
            return System.Text.Encoding.UTF8.GetString((total as MemoryStream).ToArray());
        }

        public static string ConnectControl(Stream s, int max)
        {
            // Limits below one kilobyte are raised to 1024.
            if (max < 1024) max = 1024;
            if (s == null)
            {
                return "";
            }
            byte[] buffer = new byte[1024];
            Stream total = new MemoryStream();
            int len;
            int total_len = 0;
            // The running total includes the chunk just read, so the chunk that would push past
            // max is dropped. With max 1024 and a 1500-byte stream read in full chunks, 1024 bytes
            // are kept and the remaining 476 are left. A multibyte character cut at that edge
            // decodes as a replacement character.
            while ((len = s.Read(buffer, 0, 1024)) > 0 && (total_len += len) <= max)
            {
                total.Write(buffer, 0, len);
            }
            return System.Text.Encoding.UTF8.GetString((total as MemoryStream).ToArray());
        }

        /// <summary>
        /// Parses with the invariant culture. Any failure, including null, returns 0, which callers
        /// can't tell apart from a real zero.
        /// </summary>
        public static decimal FreeControl(string num)
        {
            try
            {
                return decimal.Parse(num, CultureInfo.InvariantCulture);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Treats num as seconds since the Unix epoch in UTC and returns local time: 86400 is
        /// 1970-01-02 00:00 UTC before conversion. Values beyond the DateTime range throw inside
        /// and return MinValue.
        /// </summary>
        public static DateTime FormatPath(ulong num)
        {
            try
            {
                DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // Add the number of seconds in UNIX timestamp to be converted.
                dtDateTime = dtDateTime.AddSeconds(num);
                // Return the local time of the UNIX timestamp.
                return dtDateTime.ToLocalTime();
            }
            catch
            {
                return DateTime.MinValue; //date (0001-01-01 00:00:00)
            }
        }

        /// <summary>
        /// mag is the whole power of 1024 in range, and the shift divides by 1024 to that power.
        /// 1536 gives mag 1 and 1.5, and 1500000 gives mag 2 and 1.430511474609375. Decimal
        /// division prints every exact digit, with no rounding applied.
        /// </summary>
        public static string DisableCondition(ulong range)
        {
            if (range == 0) return "0 B";
            int mag = (int)Math.Log(range, 1024);
            decimal adjustedSize = (decimal)range / (1L << (mag * 10));
            return string.Format("{0} {1}", adjustedSize, sizeUnits[mag]);
        }

        /// <summary>
        /// Splits a string which is seperated for e.g. with \r\n or \r or \n. This function 
        /// is far better than the built-in string.split function, because we can provide a default
        /// string as delimiter.
        /// </summary>
        /// <param name="text">Text which should be splitted into multiple parts which are ending with the given delimiter</param>
        /// <param name="delimiter">Delimiter which should be used to split the given text</param>
        /// <returns>List which contains each part without the given delimiter</returns>
        public static List<string> ChangeDomain(string text, string delimiter)
        {
            // A trailing delimiter adds no empty final part, but two adjacent delimiters do:
            // "a\r\n\r\nb" gives "a", "", "b". Empty text gives an empty list.
            List<string> lines = new List<string>();
            int fragBeginIndex = 0;
            while (fragBeginIndex < text.Length)
            {
                int newLine = text.IndexOf(delimiter, fragBeginIndex);
                if (newLine < 0)
                {
                    newLine = text.Length;
                }
                lines.Add(text.Substring(fragBeginIndex, newLine - fragBeginIndex));
                fragBeginIndex = newLine + delimiter.Length;
            }
            return lines;
        }

        /// <summary>
        /// Lazy iterator: the file is opened only once the opening tag has been consumed, and
        /// closed when enumeration finishes or is disposed. The yielded values are only the opening
        /// tag and Base64 chunks.
        /// </summary>
        public static IEnumerable<string> UncheckAddin(string url, string path)
        {
            yield return "<file path=\"" + url + "\">";
            using (FileStream stream = File.OpenRead(path))
            {
                // 3072 is a multiple of 3, so every full chunk encodes without padding, and the
                // concatenated chunks form valid Base64 for the whole file.
                const int ReadLength = 1024 * 3;
                byte[] buffer = new byte[ReadLength];
                int num;
                do
                {
                    num = stream.Read(buffer, 0, buffer.Length);
                    yield return System.Convert.ToBase64String(buffer, 0, num);
                }
                while (num == buffer.Length);
            }
        }

        /// <summary>
        /// Rekeys each array by its first element converted to int; when two arrays share a key,
        /// the later one overwrites. Any failure, such as an empty array or an unconvertible first
        /// element, discards everything and returns an empty dictionary.
        /// </summary>
        public static Dictionary<int, A[]> CheckQueue<A>(Dictionary<int, A[]> count)
        {
            try
            {
                Dictionary<int, A[]> result = new Dictionary<int, A[]>();
                foreach (KeyValuePair<int, A[]> kr in count)
                {
                    int key = Convert.ToInt32(kr.Value[0]);
                    A[] val = kr.Value;
                    result[key] = val;
                }
                return result;
            }
            catch (Exception)
            {
                return new Dictionary<int, A[]>();
            }
        }

        /// <summary>
        /// Convert.ToInt32 returns 0 for null, and unparsable text returns -1, which can't be told
        /// apart from an input of "-1".
        /// </summary>
        public static int DeleteProcess(string value)
        {
            try
            {
                return Convert.ToInt32(value);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// False only for the empty string or the bundled marker; null counts as true.
        /// </summary>
        public static bool CopyDeployment(string value)
        {
            if (value == "" || value == Resources.IscBundled)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Search byteArray in the text.
        /// </summary>
        /// <param name="text">original data</param>
        /// <param name="searchBytes">byte array to search</param>
        /// <returns>searched posision. if text do not have searchBytes, this function return -1.</returns>
        public static int EditTreeNode(byte[] text, byte[] searchBytes)
        {
            // Naive scan. On a mismatch, i steps back by the length of the partial match, so the
            // outer increment resumes one past where that partial match began. Example: text
            // [1,1,2] and search [1,2] give a partial match at 0, a mismatch at 1, a restart at 1,
            // and result 1.
            var iResultIndex = -1;
            var iSearchIndex = 0;
            for (var i = 0; i < text.Length; i++)
            {
                if (text[i] == searchBytes[iSearchIndex])
                {
                    if (iSearchIndex == searchBytes.Length - 1)
                    {
                        iResultIndex = i - iSearchIndex;
                        break;
                    }
                    iSearchIndex++;
                }
                else
                {
                    i -= iSearchIndex;
                    iSearchIndex = 0;
                }
            }
            return iResultIndex;
        }

        /// <summary>
        /// Replace the specified byte sequence to another byte sequence.
        /// </summary>
        /// <param name="input">original data</param>
        /// <param name="searchData">pattern data want to replace</param>
        /// <param name="replaceData">data to replace</param>
        /// <returns>replaced data</returns>
        public static byte[] AllocateDrive(byte[] input, byte[] searchData, byte[] replaceData)
        {
            // Replaces only the first occurrence. [1,2,3,4] with search [2,3] and replacement [9]
            // gives position 1 and output [1,9,4]. When nothing is found, the input array instance
            // itself is returned, not a copy.
            byte[] output = null;

            int position = EditTreeNode(input, searchData);

            if (position >= 0)
            {
                output = new byte[input.Length - searchData.Length + replaceData.Length];
                Buffer.BlockCopy(input, 0, output, 0, position);
                Buffer.BlockCopy(replaceData, 0, output, position, replaceData.Length);
                Buffer.BlockCopy(input, position + searchData.Length, output, position + replaceData.Length, input.Length - (position + searchData.Length));
            }
            else
            {
                output = input;
            }

            return output;
        }

        /// <summary>
        /// Calculates the SHA1 Checksum from given file
        /// </summary>
        /// <param name="path">Indicates the file, where the checksum wants to calculate</param>
        /// <returns>Calculated checksum of given file</returns>
        public static byte[] CleanProject(string path)
        {
            // The digest covers the whole file, and SHA-1 always yields 20 bytes.
            using (var fileStream = new FileStream(path, FileMode.Open))
            using (var bufferedStream = new BufferedStream(fileStream))
            using (var sha = new System.Security.Cryptography.SHA1Managed())
            {
                return sha.ComputeHash(bufferedStream);
            }
        }

        /// <summary>
        /// Returns false and leaves val as Guid.Empty for null or badly formed text. Exception
        /// types other than the three handled below are rethrown.
        /// </summary>
        public static bool SplitComponent(string str, out Guid val)
        {
            val = Guid.Empty;
            if (str == null) return false;
            try
            {
                val = new Guid(str);
            }
            catch (Exception ex)
            {
                if (ex is ArgumentNullException || ex is OverflowException || ex is FormatException)
                {
                    return false;
                }
                else
                {
                    throw;
                }
            }
            return true;
        }

        /// <summary>
        /// Short versions are padded with the tail of the default version. The characters at
        /// positions 0, 2 and 4 are then compared as single-digit components, and the result is
        /// true only for versions above 2.0.1. "2.1.0" is true because '1' is greater than '0' at
        /// position 2, and "2.0.1" is false.
        /// </summary>
        public static bool TestMethod(string firmware)
        {
            string testFw = Resources.DefaultFirmwareVersion;
            if (firmware.Length < testFw.Length)
            {
                testFw = firmware + testFw.Substring(firmware.Length);
            }
            else
            {
                testFw = firmware;
            }
            if ((testFw[0] > '2')
            || (testFw[0] == '2' && testFw[2] > '0')
            || (testFw[0] == '2' && testFw[2] == '0' && testFw[4] > '1'))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same padding and comparison as TestMethod, true only above 8.0.0.
        /// </summary>
        public static bool IncreaseView(string firmware)
        {
            string testFw = Resources.DefaultFirmwareVersion;
            if (firmware.Length < testFw.Length)
            {
                testFw = firmware + testFw.Substring(firmware.Length);
            }
            else
            {
                testFw = firmware;
            }
            if ((testFw[0] > '8')
            || (testFw[0] == '8' && testFw[2] > '0')
            || (testFw[0] == '8' && testFw[2] == '0' && testFw[4] > '0'))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same padding and comparison, true only above 2.0.2.
        /// </summary>
        public static bool RebuildPlugin(string firmware)
        {
            string testFw = Resources.DefaultFirmwareVersion;
            if (firmware.Length < testFw.Length)
            {
                testFw = firmware + testFw.Substring(firmware.Length);
            }
            else
            {
                testFw = firmware;
            }
            if ((testFw[0] > '2')
            || (testFw[0] == '2' && testFw[2] > '0')
            || (testFw[0] == '2' && testFw[2] == '0' && testFw[4] > '2'))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True whenever the first character is '4' or higher.
        /// </summary>
        public static bool PrintProcess(string firmware)
        {
            string testFw = Resources.DefaultFirmwareVersion;
            if (firmware.Length < testFw.Length)
            {
                testFw = firmware + testFw.Substring(firmware.Length);
            }
            else
            {
                testFw = firmware;
            }
            if ((testFw[0] >= '4')
            || (testFw[0] == '4' && testFw[2] >= '0')
            || (testFw[0] == '4' && testFw[2] == '0' && testFw[4] >= '0'))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True whenever the first character is '9' or higher.
        /// </summary>
        public static bool DisconnectServer(string firmware)
        {
            string testFw = Resources.DefaultFirmwareVersion;
            if (firmware.Length < testFw.Length)
            {
                testFw = firmware + testFw.Substring(firmware.Length);
            }
            else
            {
                testFw = firmware;
            }
            if ((testFw[0] >= '9')
            || (testFw[0] == '9' && testFw[2] >= '0')
            || (testFw[0] == '9' && testFw[2] == '0' && testFw[4] >= '0'))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Downloads the URL in path into filePath, then rejects the result based on the response
        /// headers. The downloaded file stays on disk even when false is returned, and any
        /// exception also yields false.
        /// </summary>
        public static bool ReplaceMethod(string filePath, string path)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(path, filePath);
                    WebHeaderCollection header = client.ResponseHeaders;

                    // A plain-text response, or either of the two mapping headers equal to the
                    // blocked value, counts as failure.
                    if (header.Get("Content-Type") == Resources.TextPlain)
                    {
                        //there is no redirect (external server returns HTML with JavaScript)
                        return false;
                    }
                    else if (header.Get("X-Mapping-fjhppofk") == Resources.BlockedServerMapping || header.Get("X-Mapping-fjhppofj") == Resources.BlockedServerMapping)
                    {
                        return false;
                    }
                }

                return true; //should be XML-File
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Copies the data of the given service into the file at the specified filePath.
        /// </summary>
        /// <param name="eventListener">Service which provides the data</param>
        /// <param name="filePath">The file where the data should be copied to.</param>
        /// <returns>True if the data could be copied, otherwise false.</returns>
        public static bool PrintAssembly(this IconService eventListener, string filePath)
        {
            // The file must already exist: FileMode.Open throws otherwise, and that exception
            // isn't caught here, unlike failures inside ConnectContext. Data is written from the
            // start of the file.
            using (FileStream writer = new FileStream(filePath, FileMode.Open))
            {
                return ConnectContext(writer, eventListener);
            }
        }

        /// <summary>
        /// Obtains and Stores the file from the server
        /// </summary>
        /// <param name="eventListener"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static async Task<bool> GenerateCommand(this IconService eventListener, string filePath)
        {
            // The file must already exist. Server data is copied into it from offset 0 through
            // EnablePartition.
            using (var inputStream = new FileStream(filePath, FileMode.Open))
            {
                return await EnablePartition(inputStream, eventListener);
            }
        }

        public static bool ConnectContext(System.IO.Stream stream, IconService eventListener)
        {
            try
            {
                // Blocks on the task. Any failure, including a faulted task or a failed copy,
                // gives false.
                Stream inp = eventListener.OpenServer(CancellationToken.None).Result;
                inp.CopyTo(stream);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Obtains and Stores the file from the server
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="eventListener"></param>
        /// <returns></returns>
        public static async Task<bool> EnablePartition(Stream stream, IconService eventListener)
        {
            try
            {
                Stream inputStream = await eventListener.OpenServer(CancellationToken.None);
                // A source stream that can't seek throws here, and the handler turns that into
                // false.
                inputStream.Seek(0, SeekOrigin.Begin); // ensure the whole file is stored
                await inputStream.CopyToAsync(stream);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static void FormatNode(string originPath, string destPath)
        {
            // The destination is deleted first, so File.Move, which fails on an existing
            // destination, can proceed. A failed delete is ignored, and the Move then throws.
            if (System.IO.File.Exists(destPath))
            {
                try
                {
                    System.IO.File.Delete(destPath);
                }
                catch { }
            }
            System.IO.File.Move(originPath, destPath);
        }

        public static void ListIcon(string fwCompleteFilePath, string fwDestinationFilePath)
        {
            // Same delete-first step, because File.Copy without overwrite throws when the
            // destination exists.
            if (System.IO.File.Exists(fwDestinationFilePath))
            {
                try
                {
                    System.IO.File.Delete(fwDestinationFilePath);
                }
                catch { }
            }
            System.IO.File.Copy(fwCompleteFilePath, fwDestinationFilePath);
        }

        /// <summary>
        /// Decompresses a zip file in a given path, into a given target directory.
        /// </summary>
        /// <param name="path">Path to the zip file</param>
        /// <param name="targetDir">Path to the target directory</param>
        public static void FindBookmark(string path, string targetDir)
        {
            if (!Directory.Exists(targetDir))
            {
                DirectoryInfo directoryInfo = Directory.CreateDirectory(targetDir);
            }

            // Opening the archive sits outside the try, so a missing or unreadable zip file throws
            // to the caller, while errors during extraction end it silently and leave partial
            // output.
            using (var zipStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(path)))
            {
                try { 
                    ICSharpCode.SharpZipLib.Zip.ZipEntry entry;
                    // The trailing separator makes the prefix check exact: with target "out", a
                    // path under "out2" doesn't pass as inside "out".
                    string baseDir = Path.GetFullPath(targetDir);
                    if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                        baseDir += Path.DirectorySeparatorChar;

                    while ((entry = zipStream.GetNextEntry()) != null)
                    {
                        string newPath = Path.Combine(targetDir, entry.Name);
                        // Entries whose resolved path falls outside the target directory are
                        // skipped, so no file is written outside it.
                        if (!Path.GetFullPath(newPath).StartsWith(baseDir, StringComparison.Ordinal))
                        {
                            continue;
                        }
                        if (entry.IsDirectory)
                        {
                            DirectoryInfo directoryInfo = Directory.CreateDirectory(newPath);
                        }
                        else
                        {
                            using (var stream = File.Create(newPath))
                            {
                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    // Read returns 0 at the end of the current entry, so this loop
                                    // copies exactly one entry's data.
                                    size = zipStream.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        stream.Write(data, 0, size);
                                    }
                                    else break;
                                }
                            }
                        }
                    }
                } catch
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The contact text is appended between the resource prefix and ")" only when SplitStore
        /// produced text.
        /// </summary>
        public static string ToggleVector(this IconTree con)
        {
            string listText = con.Actor;
            if (con.contact != null)
            {
                string contactinfo = SplitStore(con.contact);
                if (contactinfo != null)
                {
                    listText += Resources.LowerLeftVisionControl__GenerateNotes__1__2 + contactinfo + ")";
                }
            }
            return listText;
        }

        /// <summary>
        /// Converts the given contact to string based on their existent properties
        /// Main priority is Nickname -> Forename/Surname -> Company
        /// </summary>
        /// <param name="contact">Contact which should be converted to string</param>
        /// <returns>The converted string of the given parameter</returns>
        public static string SplitStore(Contact contact)
        {
            //Check if given contact is valid
            if (contact == null)
            {
                return null;
            }

            string text = null;

            //Check if nickname is empty
            //If not then return it
            if (!AllocateEditor(contact.Nickname))
            {
                // Forename and surname are used when either one is filled. Forename "Ann" with a
                // null surname gives "Ann " trimmed to "Ann". If nickname, both names and company
                // are all blank, the result is null.
                text = contact.Nickname;
            }
            else if (!AllocateEditor(contact.Forename) || !AllocateEditor(contact.Surname))
            {
                text = (contact.Forename + " " + contact.Surname).Trim();
            }
            else if (!AllocateEditor(contact.Company))
            {
                text = contact.Company;
            }

            return text;
        }

        /// <summary>
        /// Removes every match of the resource pattern; null stays null.
        /// </summary>
        public static string DeployImage(string num)
        {
            if (num == null)
                return null;

            return numberCleanupRegex.Replace(num, "");
        }

        /// <summary>
        ///Checks if the given text is empty or null.
        /// </summary>
        /// <param name="text">Given text to check</param>
        /// <returns>True it the text is considered empty or null,Otherwise false</returns>
        public static bool AllocateEditor(string text)
        {
            // Whitespace-only text counts as empty, the same as null.
            if (text == null)
            {
                return true;
            }
            else if (text.Trim() == "")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resizes the given image and stores it in the given filepath.
        /// </summary>
        /// <param name="image">Image instance which should be resized</param>
        /// <param name="filePath">Full path where the image should be stored</param>
        /// <returns>True, if the operation completed successfully, otherwise false.</returns>
        public static bool QuoteVector(Image image, string filePath)
        {
            try
            {
                // The using disposes the caller's image whether or not saving succeeds, so the
                // caller must not use it afterwards.
                using (image)
                {
                    const int MaxSize = 128;

                    // Scales the longer side to 128 pixels and keeps the aspect ratio: 400x200
                    // gives a factor of 0.32 and a 128x64 image. Smaller images are enlarged, so
                    // 64x32 becomes 128x64. The result is always saved as PNG, whatever extension
                    // the path has.
                    double sy = (double)MaxSize / (double)image.Width, sx = (double)MaxSize / (double)image.Height;
                    double s = Math.Min(sx, sy);

                    using (Bitmap bmp = new Bitmap(image, new Size((int)(image.Width * s), (int)(image.Height * s))))
                    {
                        bmp.Save(filePath, System.Drawing.Imaging.ImageFormat.Png);
                    }
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public static bool SaveNetwork(ClientOptions con, string dest, bool rotateImage = false)
        {
            Image img = null;

            try
            {
                // Fetches the image stream synchronously. Any failure while loading or rotating
                // yields false before QuoteVector is reached.
                img = DeviceSet.IncreaseFile(con.DisableGroup(CancellationToken.None).Result);
                img = SelectDisk(img, rotateImage);
            }
            catch
            {
                return false;
            }

            return QuoteVector(img, dest);
        }

        private static Image SelectDisk(Image img, bool rotateImage)
        {
            if (rotateImage)
            {
                // Rotates the same instance in place, which is returned unchanged in identity.
                img.RotateFlip(RotateFlipType.Rotate270FlipNone);
            }
            return img;
        }

        /// <summary>
        /// Returns the desired log file name depending on the current LogStyle
        /// </summary>
        /// <returns></returns>
        public static string CloneAssistant(DatabaseLayout logStyle)
        {
            // Two log styles have their own file names; every other style uses the generic name.
            switch (logStyle)
            {
                case DatabaseLayout.userDataHandle:
                    return Resources.LogFileNameLoadingSongs;
                case DatabaseLayout.childOutput:
                    return Resources.LogFileNameFetchingSongs;
                default:
                    return Resources.LogFileNameGeneric;
            }
        }

        /// <summary>
        /// Shows the notice for the given error type once.
        /// </summary>
        /// <param name="errorType">Error type.</param>
        public static void PublishEmulator(ErrorType errorType)
        {
            // The lock is held while the blocking dialog is open, so concurrent callers wait, and
            // a second caller with the same type finds it recorded and shows nothing.
            lock (errorLock)
            {
                if (!shownErrors.Contains(errorType))
                {
                    string message;
                    string description;
                    switch (errorType)
                    {
                        case ErrorType.iTunesCopy:
                            message = Resources.iTunesCopyNoticeMessage;
                            description = Resources.iTunesCopyNoticeDescription;
                            break;
                        // Every error type other than the first case shows the manifest notice.
                        default:
                            message = Resources.ManifestNoticeMessage;
                            description = Resources.ManifestNoticeDescription;
                            break;
                    }

                    int description_res = EditorOptions.ShowMessageView.Invoke(new DiskQueue(message, description, null, null, null));
                    shownErrors.Add(errorType);
                }
            }
        }

        /// <summary>
        /// Reads the rotation of an image from its exif data.
        /// </summary>
        /// <param name="input">The image data.</param>
        /// <returns>
        /// The rotation in degrees, or 0 if it can't be read.
        /// </returns>
        /// <seealso cref="SaveDeployment(System.IO.Stream)"/>
        public static int EnableAspect(Stream input)
        {
            try
            {
                // An unknown orientation raises the general Exception from SaveDeployment, which
                // these handlers don't catch. Read errors and a stream that ends too early return
                // 0.
                CommandToken value = SaveDeployment(input);

                return rotationAngles[value];
            }
            catch (ExifLibException) { }
            catch (EndOfStreamException) { }

            return 0;
        }

        /// <summary>
        /// Gets the exif orientation of the image.
        /// </summary>
        /// <param name="input">The image to be analized.</param>
        /// <returns>The exif orientation found.</returns>
        /// <exception cref="System.Exception">
        /// Thrown when the orientation value is unknown.
        /// </exception>
        /// <seealso cref="rotationAngles"/>
        public static CommandToken SaveDeployment(Stream input)
        {
            ushort val;
            using (var reader = new ExifReader(input))
            {
                reader.GetTagValue(ExifTags.Orientation, out val);
            }

            // EXIF orientation values 0 and 1 both map to the upright member; values above 8
            // throw.
            switch (val)
            {
                case 0:
                case 1:
                    return AssemblyConverter.CommandToken.rootAddress;
                case 2:
                    return AssemblyConverter.CommandToken.userDataLength;
                case 3:
                    return AssemblyConverter.CommandToken.userDataHandle;
                case 4:
                    return AssemblyConverter.CommandToken.urlInitialized;
                case 5:
                    return AssemblyConverter.CommandToken.idHandle;
                case 6:
                    return AssemblyConverter.CommandToken.outputEnabled;
                case 7:
                    return AssemblyConverter.CommandToken.managerAvailable;
                case 8:
                    return AssemblyConverter.CommandToken.childOutput;
                default:
                    throw new Exception(Resources.RotateImageOnExif_OrientationPropertyUnknown);
            }
        }

        /// <summary>
        /// Rotation in degrees for each orientation.
        /// </summary>
        private static readonly Dictionary<CommandToken, int> rotationAngles = new Dictionary<CommandToken, int>
        {
            { CommandToken.rootAddress, 0 },
            { CommandToken.userDataLength, 0 },
            { CommandToken.urlInitialized, 180 },
            { CommandToken.userDataHandle, 180 },
            { CommandToken.outputEnabled, 90 },
            { CommandToken.managerAvailable, 90 },
            { CommandToken.idHandle, -90 },
            { CommandToken.childOutput, -90 },
        };
        #endregion

        /// <summary>
        /// Checks whether the given text is one of the two known names, ignoring case.
        /// </summary>
        /// <param name="input">Text which should be checked</param>
        /// <returns>True if the text matches</returns>
        public static bool LoadComponent(string input)
        {
            // Ordinal comparison that ignores case. A null input throws.
            return input.Equals(Resources.NASL, StringComparison.OrdinalIgnoreCase) || input.Equals(Resources.NCE, StringComparison.OrdinalIgnoreCase);
        }

        public static StoreSet SaveDisk(string val, string value, bool shownFlag = true, bool isSecure = true)
        {
            // Takes a fresh settings object from the main view and fills its four properties from
            // the arguments.
            StoreSet s = DeviceToken.aku.mainView.SelectDisk();
            s.UpdateFunction = val;
            s.CloseConfig = shownFlag;
            s.SearchToolbar = isSecure;
            s.CloseEditor = value;
			return s;
        }

        public static string ResolveImage(string country)
        {
            // Searches specific cultures' regions for an English name containing country; the
            // match is case-sensitive and by substring. The first hit in culture enumeration order
            // wins, and null is returned when nothing matches.
            return CultureInfo.GetCultures(CultureTypes.SpecificCultures)
            .Select(culture => new RegionInfo(culture.LCID))
            .Where(region => region.EnglishName.Contains(country))
            .Select(region => DeleteDomain(region))
            .FirstOrDefault();
        }

        public static string DeleteDomain(RegionInfo source)
        {
            string letters = source.TwoLetterISORegionName;
            List<byte> codes = new List<byte>();
            // builds the regional indicator symbols for the two letters of the region code
            codes.AddRange(BitConverter.GetBytes(BitConverter.ToInt16(Encoding.Unicode.GetBytes(Resources.FlagSymbolBase), 0)));
            // Each flag character is a surrogate pair. The high unit is copied from the first code
            // unit of the base symbol, and the low unit is its second code unit plus the letter's
            // offset from 'A'. For "DE" the offsets are 3 and 4.
            codes.AddRange(BitConverter.GetBytes((short)(BitConverter.ToInt16(Encoding.Unicode.GetBytes(Resources.FlagSymbolBase), 2) + letters[0] - 65)));
            codes.AddRange(BitConverter.GetBytes(BitConverter.ToInt16(Encoding.Unicode.GetBytes(Resources.FlagSymbolBase), 0)));
            codes.AddRange(BitConverter.GetBytes((short)(BitConverter.ToInt16(Encoding.Unicode.GetBytes(Resources.FlagSymbolBase), 2) + letters[1] - 65)));
            return Encoding.Unicode.GetString(codes.ToArray());
        }

        /// <summary>
        /// A header version identifier together with its release.
        /// </summary>
        private sealed class VersionEntry
        {
            /// <summary>
            /// One catalog row; the indexer reads only Kind.
            /// </summary>
            public string Identifier;
            public StreamStack Kind;
            public Version ReleaseVersion;
        }


        /// <summary>
        /// Contains the compatibility matrix; hooks logic into [] operator.
        /// </summary>
        private sealed class VersionCatalog : IEnumerable<VersionEntry>
        {
            /// <summary>
            /// Keyed by identifier. Add overwrites an existing key, so when an identifier is
            /// repeated, the later Add call wins, and the order of the calls below matters.
            /// </summary>
            private Dictionary<string, VersionEntry> entries = new Dictionary<string, VersionEntry>();

            private delegate VersionCatalog CatalogFactory();

            private VersionCatalog() { }

            private static VersionCatalog instance = null;

            /// <summary>
            /// Builds the full table in one pass. A kind may appear with several versions and
            /// identifiers, as versionSet does.
            /// </summary>
            private static CatalogFactory createCatalog = new CatalogFactory(() =>
            {
                VersionCatalog lc = new VersionCatalog();

                lc.Add(StreamStack.urlInitialized, new Version(1, 1), Resources.CompareMethod1);
                lc.Add(StreamStack.userDataHandle, new Version(1, 2), Resources.CompareMethod60);
                lc.Add(StreamStack.childOutput, new Version(2, 1), Resources.CompareMethod2);
                lc.Add(StreamStack.idHandle, new Version(3, 1), Resources.CompareMethod3);
                lc.Add(StreamStack.outputEnabled, new Version(3, 3), Resources.CompareMethod4);
                lc.Add(StreamStack.managerAvailable, new Version(4, 1), Resources.CompareMethod5);
                lc.Add(StreamStack.rootAddress, new Version(5, 2), Resources.CompareMethod6, Resources.CompareMethod61);
                lc.Add(StreamStack.userDataLength, new Version(5, 4), Resources.CompareMethod62, Resources.CompareMethod63);
                lc.Add(StreamStack.parentReason, new Version(6, 2), Resources.CompareMethod64, Resources.CompareMethod65);
                lc.Add(StreamStack.queryHandle, new Version(7, 1), Resources.CompareMethod7);
                lc.Add(StreamStack.idToken, new Version(7, 2), Resources.CompareMethod8);
                lc.Add(StreamStack.optionsInitialized, new Version(8, 2), Resources.CompareMethod9);
                lc.Add(StreamStack.logInstance, new Version(8, 1), Resources.CompareMethod10);
                lc.Add(StreamStack.dataList, new Version(8, 4), Resources.CompareMethod11);
                lc.Add(StreamStack.fontAvailable, new Version(9, 1), Resources.CompareMethod12, Resources.CompareMethod13);
                lc.Add(StreamStack.valuesLength, new Version(9, 2), Resources.CompareMethod14, Resources.CompareMethod15);
                lc.Add(StreamStack.previousFont, new Version(10, 4), Resources.CompareMethod16, Resources.CompareMethod17);
                lc.Add(StreamStack.previousWindow, new Version(10, 5), Resources.CompareMethod18, Resources.CompareMethod19);
                lc.Add(StreamStack.propStoreDisposed, new Version(10, 6), Resources.CompareMethod20, Resources.CompareMethod21);
                lc.Add(StreamStack.childId, new Version(11, 2), Resources.CompareMethod22);
                lc.Add(StreamStack.activeLog, new Version(11, 6), Resources.CompareMethod23, Resources.CompareMethod24);
                lc.Add(StreamStack.currentId, new Version(11, 8), Resources.CompareMethod25);
                lc.Add(StreamStack.lockMap, new Version(12, 1), Resources.CompareMethod26);
                lc.Add(StreamStack.firstHandler, new Version(12, 3), Resources.CompareMethod27);
                lc.Add(StreamStack.lineSet, new Version(12, 5), Resources.CompareMethod28);
                lc.Add(StreamStack.containerCollection, new Version(12, 8), Resources.CompareMethod29);
                lc.Add(StreamStack.pathCollection, new Version(1, 1), Resources.CompareMethod30);
                lc.Add(StreamStack.lastContainer, new Version(2, 1), Resources.CompareMethod31);
                lc.Add(StreamStack.dataAvailable, new Version(3, 1), Resources.CompareMethod32);
                lc.Add(StreamStack.lastTimer, new Version(4, 1), Resources.CompareMethod33);
                lc.Add(StreamStack.activeWindow, new Version(5, 1), Resources.CompareMethod34);
                lc.Add(StreamStack.pathToken, new Version(6, 1), Resources.CompareMethod35);
                lc.Add(StreamStack.firstOutput, new Version(7, 1), Resources.CompareMethod36);
                lc.Add(StreamStack.logMap, new Version(1, 1), Resources.CompareMethod37);
                lc.Add(StreamStack.childUserData, new Version(2, 4), Resources.CompareMethod38, Resources.CompareMethod39);
                lc.Add(StreamStack.parentUserData, new Version(2, 2), Resources.CompareMethod40);
                lc.Add(StreamStack.windowCache, new Version(2, 3), Resources.CompareMethod41);
                lc.Add(StreamStack.lastNode, new Version(2, 7), Resources.CompareMethod42, Resources.CompareMethod43, Resources.CompareMethod44);
                lc.Add(StreamStack.syncObjectInstance, new Version(3, 3), Resources.CompareMethod45, Resources.CompareMethod46, Resources.CompareMethod47);
                lc.Add(StreamStack.previousPath, new Version(3, 6), Resources.CompareMethod48, Resources.CompareMethod49, Resources.CompareMethod50);
                lc.Add(StreamStack.windowCount, new Version(4, 3), Resources.CompareMethod51, Resources.CompareMethod52, Resources.CompareMethod53);
                lc.Add(StreamStack.reasonInitialized, new Version(4, 6), Resources.CompareMethod54, Resources.CompareMethod55, Resources.CompareMethod56);
                lc.Add(StreamStack.nextLock, new Version(4, 9), Resources.CompareMethod57, Resources.CompareMethod58, Resources.CompareMethod59);
                lc.Add(StreamStack.addressInitialized, new Version(5, 2), Resources.CompareMethod66, Resources.CompareMethod67);
                lc.Add(StreamStack.generatorHeader, new Version(5, 4), Resources.CompareMethod68, Resources.CompareMethod69);
                lc.Add(StreamStack.versionSet, new Version(6, 8), Resources.CompareMethod70, Resources.CompareMethod71, Resources.CompareMethod72, Resources.CompareMethod73);
                lc.Add(StreamStack.userDataID, new Version(6, 12), Resources.CompareMethod74, Resources.CompareMethod75);
                lc.Add(StreamStack.versionSet, new Version(7, 4), Resources.CompareMethod76, Resources.CompareMethod77, Resources.CompareMethod78, Resources.CompareMethod79);
                lc.Add(StreamStack.outputHandle, new Version(7, 6), Resources.CompareMethod80, Resources.CompareMethod81);
                lc.Add(StreamStack.rootKeywords, new Version(7, 12), Resources.CompareMethod82, Resources.CompareMethod83);
                lc.Add(StreamStack.versionSet, new Version(8, 12), Resources.CompareMethod84, Resources.CompareMethod85, Resources.CompareMethod86, Resources.CompareMethod87, Resources.CompareMethod88, Resources.CompareMethod89, Resources.CompareMethod90, Resources.CompareMethod91, Resources.CompareMethod92, Resources.CompareMethod93, Resources.CompareMethod94, Resources.CompareMethod95);
                lc.Add(StreamStack.wrapperID, new Version(11, 2), Resources.CompareMethod96, Resources.CompareMethod97);
                lc.Add(StreamStack.addressCount, new Version(11, 4), Resources.CompareMethod98, Resources.CompareMethod99);

                return lc;
            });

            /// <summary>
            /// Gets the lazily created instance of the catalog
            /// </summary>
            public static VersionCatalog Instance
            {
                get
                {
                    // Created on first access and reused afterwards; there is no locking around
                    // creation.
                    if (instance == null)
                        instance = createCatalog();

                    return instance;
                }
            }

            /// <summary>
            /// Returns the text before the first digit: "ab12" gives "ab", and "12ab" gives "".
            /// Input with no digit gives the Unknown resource.
            /// </summary>
            public static string GetPrefix(string input)
            {
                string firstPart = Resources.Unknown;
                for (int i = 0; i < input.Length; i++)
                {
                    if (char.IsDigit(input[i]))
                    {
                        firstPart = input.Substring(0, i);
                        break;
                    }
                }
                return firstPart;
            }

            /// <summary>
            /// Returns the version kind for the specific header version,
            /// or null if the header version is not known.
            /// </summary>
            public string this[string headerVersion]
            {
                get
                {
                    // A null key would throw here, which is why CloseComponent returns early on
                    // null.
                    if (!entries.ContainsKey(headerVersion))
                    {
                        return null;
                    }

                    return entries[headerVersion].Kind.ToString();
                }
            }

            /// <summary>
            /// Adds one or more header version identifiers for the provided version.
            /// </summary>
            public void Add(StreamStack kind, Version version, params string[] identifiers)
            {
                // Each identifier becomes its own entry with the same kind and version; no
                // identifiers means nothing is added.
                foreach (string identifier in identifiers)
                {
                    VersionEntry entry = new VersionEntry
                    {
                        Identifier = identifier,
                        Kind = kind,
                        ReleaseVersion = version
                    };
                    entries[identifier] = entry;
                }
            }

            public IEnumerator<VersionEntry> GetEnumerator()
            {
                // Enumerates entries in the dictionary's order, not in the order they were added.
                return entries.Values.GetEnumerator();
            }

            System.Collections.IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        public static class NetworkHelper
        {
            /// <summary> 
            /// Converts the given object to the supplied type.
            /// </summary>
            public static A IncreaseFile<A>(Object o)
            {
                // Conversion order: null to string gives "", exact type matches are returned as
                // they are, then numeric coercion to bool, bool?, long, long? or int. Any other
                // target type throws NotSupportedException.
                Type a = typeof(A);

                if (a.Equals(typeof(string)) && o == null)
                    return (A)(object)"";

                if (IsMatchingType(a, o))
                    return (A)o;

                // Nonzero numbers become true. The int 2 gives true, the text "0" converts to 0
                // and gives false, and null gives false.
                if (a.Equals(typeof(bool)))
                    return (A)(object)((long)Convert.ChangeType(o ?? 0, typeof(long)) != 0);

                // Non-null values only, since null for a nullable target already matched above. A
                // boxed true reports its type as bool rather than bool?, so it arrives here and
                // converts through 1 to true.
                if (a.Equals(typeof(bool?)))
                {
                    long val = (long)Convert.ChangeType(o ?? 0, typeof(long));
                    return (A)(o == null ? null : (val != 0 ? (object)true : (object)false));
                }

                if (a.Equals(typeof(long)))
                    return (A)(object)(long)Convert.ChangeType(o ?? 0, typeof(long));

                if (a.Equals(typeof(long?)))
                {
                    long val = (long)Convert.ChangeType(o ?? 0, typeof(long));
                    return (A)(o == null ? null : (object)val);
                }

                if (a.Equals(typeof(int)))
                    return (A)(object)(int)Convert.ChangeType(o ?? 0, typeof(int));

                throw new NotSupportedException();
            }

            private static bool IsMatchingType(Type a, Object o)
            {
                // Null matches any reference type or Nullable type; otherwise the runtime type
                // must be exactly the target type. With A as object and a string, the check fails,
                // and the caller then throws NotSupportedException.
                if (o == null)
                    return Nullable.GetUnderlyingType(a) != null || !a.IsValueType;

                return a.Equals(o.GetType());
            }
        }

        /// <summary>
        /// Orientation values read from the exif data of an image.
        /// </summary>
        public enum CommandToken
        {
            /// <summary>
            /// Member order differs from EXIF numbering; only the switch in SaveDeployment ties
            /// values to members.
            /// </summary>
            urlInitialized,
            userDataHandle,
            childOutput,
            idHandle,
            managerAvailable,
            outputEnabled,
            rootAddress,
            userDataLength
        }

        /// <summary>
        /// Result of checking a local file.
        /// </summary>
        public enum NetworkSettings
        {
            /// <summary>
            /// Outcomes of UnregisterStore: plugin script, companion files with or without the
            /// flag, or neither.
            /// </summary>
            urlInitialized,
            userDataHandle,
            childOutput,
            idHandle
        }
    }
}
