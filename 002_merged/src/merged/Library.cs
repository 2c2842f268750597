/*
 * Gathers small shared helpers: collision-free file naming, display-name cleanup, hex and byte
 * text conversion, date suffixes, dotted-version comparison, settings-folder paths, SHA-1 hashing,
 * an app-wide service registry and a 256-bit-block Rijndael wrapper. EditorOptions holds the
 * AppService passed to its FormatMenuItem(AppService), and ProjectSettings reads its AppLongName
 * and SupportEmail to build folder paths and error messages. PaneInfo turns text into SHA-1 bytes
 * and renders them as lowercase hex, while EditorDesigner supplies the digit tables PaneInfo uses
 * to parse hex back into bytes. GroupTree keeps a key and IV that its FormatMenuItem(byte[],
 * byte[]) must load before the encrypt and decrypt methods read them.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Linq;
using System.Diagnostics;

using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace merged
{
    public static class PluginSerializer
    {
        /// <summary>
        /// Encoding chosen by the name WindowSite.FormatMenuItem returns; GetEncoding throws when
        /// that name is not registered, which fails the type's static initialization.
        /// </summary>
        public static readonly Encoding variableHandle = Encoding.GetEncoding(WindowSite.FormatMenuItem(147831));
        public static readonly Encoding uriList = new UTF8Encoding();
        /// <summary>
        /// Keeps calling NextName until the candidate names neither an existing file nor an
        /// existing directory, so the returned path is unused when checked.
        /// </summary>
        public static string FormatMenuItem(string path)
        {
            while (File.Exists(path) || Directory.Exists(path))
            {
                path = NextName(path);
            }
            return path;
        }
        /// <summary>
        /// Builds the next candidate by splitting off the extension, then bumping a number after
        /// the last dash or adding a fixed part. For "report-3.txt" the extension is "txt", the
        /// stem becomes "report-3", and the format receives "report-", 4 and the extension with its
        /// prefix.
        /// </summary>
        private static string NextName(string path)
        {
            // GetExtension returns null when there is no extension, so the fallback value keeps
            // extension non-null for the Length check.
            string extension = GetExtension(path.ToCharArray()) ?? WindowSite.FormatMenuItem(1946);
            int extensionLength = extension.Length;
            if (extensionLength > 0)
            {
                // Cuts the extension plus one character for its dot, e.g. "a.txt" has length 5,
                // minus 3 and 1, giving "a".
                path = path.Substring(0, path.Length - extensionLength - 1);
                extension = WindowSite.FormatMenuItem(2226) + extension;
            }
            int dash = path.LastIndexOf('-');
            // A trailing dash has no digits after it, so a fixed middle part is used instead of
            // parsing.
            if (dash == path.Length - 1)
            {
                return string.Format(WindowSite.FormatMenuItem(37797), path, WindowSite.FormatMenuItem(144885), extension);
            }
            int number;
            // No dash, or text after the last dash that is not an integer (as in "my-file"), gets
            // a fixed middle part rather than a number.
            if (dash == -1 || !int.TryParse(path.Substring(dash + 1), out number))
            {
                return string.Format(WindowSite.FormatMenuItem(37797), path, WindowSite.FormatMenuItem(147559), extension);
            }
            // The stem keeps everything up to and including the dash, and pre-increment turns 3
            // into 4 before formatting.
            return string.Format(WindowSite.FormatMenuItem(37797), path.Substring(0, dash + 1), ++number, extension);
        }
        /// <summary>
        /// Truncates a file path to a name, only for display
        /// </summary>
        /// <param name="fileName">Full file path</param>
        /// <param name="maxLen">Maximum length to use</param>
        public static string FormatMenuItem(string fileName, int maxLen = 50)
        {
            // Diacritics go first so the regex patterns below see base letters rather than
            // combining marks.
            string name = RemoveDiacritics(fileName);
            // Deletes every match of one pattern, then the next line replaces matches of a second
            // pattern and trims.
            name = Regex.Replace(name, WindowSite.FormatMenuItem(147564), "");
            name = Regex.Replace(name, WindowSite.FormatMenuItem(147597), WindowSite.FormatMenuItem(2668)).Trim();
            // Truncates to maxLen and trims again because the cut can leave trailing spaces; a
            // negative maxLen makes Substring throw ArgumentOutOfRangeException.
            name = name.Substring(0, name.Length > maxLen ? maxLen : name.Length).Trim();
            // Twenty-two names; the check below compares each against the lower-cased name with
            // exact string equality.
            string[] reserved = { WindowSite.FormatMenuItem(147604), WindowSite.FormatMenuItem(147611), WindowSite.FormatMenuItem(147618), WindowSite.FormatMenuItem(147625), WindowSite.FormatMenuItem(147632), WindowSite.FormatMenuItem(147641), WindowSite.FormatMenuItem(147650), WindowSite.FormatMenuItem(147659), WindowSite.FormatMenuItem(147668), WindowSite.FormatMenuItem(147677), WindowSite.FormatMenuItem(147686), WindowSite.FormatMenuItem(147695), WindowSite.FormatMenuItem(147704), WindowSite.FormatMenuItem(147713), WindowSite.FormatMenuItem(147722), WindowSite.FormatMenuItem(147731), WindowSite.FormatMenuItem(147740), WindowSite.FormatMenuItem(147749), WindowSite.FormatMenuItem(147758), WindowSite.FormatMenuItem(147767), WindowSite.FormatMenuItem(147776), WindowSite.FormatMenuItem(147785) };
            // ToLower uses the current culture, so case folding can differ between machines.
            string lower = name.ToLower();
            for (int i = 0; i < reserved.Length; i++)
            {
                if (lower == reserved[i])
                {
                    // Appending a suffix makes the result differ from the matched entry; break
                    // stops after the first match.
                    name += WindowSite.FormatMenuItem(67717);
                    break;
                }
            }
            return name;
        }
        /// <summary>
		/// Return a name without special unicode characters (such as accents)
		/// </summary>
        private static string RemoveDiacritics(string text)
        {
            // FormD splits a letter such as "é" into "e" plus a combining accent, which has the
            // NonSpacingMark category and is dropped; FormC then recomposes whatever is left.
            var decomposed = text.Normalize(NormalizationForm.FormD);
            int length = decomposed.Length;
            var builder = new StringBuilder();
            for (int i = 0; i < length; i++)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(decomposed[i]) != UnicodeCategory.NonSpacingMark)
                {
                    builder.Append(decomposed[i]);
                }
            }
            return builder.ToString().Normalize(NormalizationForm.FormC);
        }
        /// <summary>
        /// Both a null value and a ToString that returns null give the same fallback text.
        /// </summary>
        public static string FormatMenuItem(object value)
        {
            return (value == null) ? WindowSite.FormatMenuItem(1946) : value.ToString() ?? WindowSite.FormatMenuItem(1946);
        }
        /// <summary>
        /// Joins the values with separator; an empty array returns a fixed value before the loop,
        /// because trimming would otherwise cut a negative length.
        /// </summary>
        public static string FormatMenuItem(string[] values, string separator)
        {
            // Capacity is only a starting size; the builder grows as needed.
            var builder = new StringBuilder(values.Length * 3);
            if (values.Length == 0)
            {
                return WindowSite.FormatMenuItem(1946);
            }
            foreach (var value in values)
            {
                builder.Append(value).Append(separator);
            }
            // Example: {"a","b"} with ", " builds "a, b, " and keeps the first 4 characters, "a,
            // b". A null element adds nothing but still gets a separator.
            return builder.ToString(0, builder.Length - separator.Length);  // Drop the trailing separator
        }
        /// <summary>
		/// Generate a standard string from an long value
		/// </summary>
        public static string FormatMenuItem(long value)
        {
            // Zero gets its own fixed text; every other value, negatives included, goes through
            // the format string.
            if (value == 0)
            {
                return WindowSite.FormatMenuItem(30101);
            }
            else
            {
                return string.Format(WindowSite.FormatMenuItem(147794), value);
            }
        }
        /// <summary>
        /// Gets the extension of a path, without the dot
        /// </summary>
        /// <param name="chars">Path characters</param>
        /// <returns>Extension, or null if none</returns>
        private static string GetExtension(char[] chars)
        {
            // Only '/' counts as a folder separator; with none, slash becomes 0 so any dot in the
            // name is accepted.
            int slash = Array.LastIndexOf(chars, '/');
            if (slash == -1)
            {
                slash = 0;
            }
            int start = Array.LastIndexOf(chars, '.') + 1;
            // No dot gives start 0; a dot inside a folder name, as in "dir.v2/file" (slash 6,
            // start 4), also returns null. "a/b.txt" gives slash 1, start 4 and returns "txt". A
            // trailing dot returns an empty string, not null.
            if (start == 0 || slash > start)
            {
                return null;
            }
            return new string(chars).Substring(start, chars.Length - start);
        }
        /// <summary>
        /// Appends each byte with the same format; the capacity assumes two characters per byte.
        /// </summary>
        public static string FormatMenuItem(byte[] bytes)
        {
            var builder = new StringBuilder(bytes.Length * 2);
            foreach (byte value in bytes)
            {
                builder.AppendFormat(WindowSite.FormatMenuItem(147813), value);
            }
            return builder.ToString();
        }
        public static string FormatMenuItem(byte value)
        {
            // Wraps the single byte in an array so it shares ConnectLine's per-byte formatting.
            return ConnectLine(new byte[] { value });
        }
        public static string ConnectLine(byte[] bytes)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                builder.Append(bytes[i].ToString(WindowSite.FormatMenuItem(147826)));
            }
            return builder.ToString();
        }
        public static int ConnectLine(byte[] data, byte[] pattern)
        {
            // Searches the whole array from index 0.
            return SelectXmlFile(data, pattern, 0);
        }
        /// <summary>
        /// Returns the index of the first occurrence of pattern at or after start, or -1. Each pass
        /// uses Array.IndexOf to find the first byte, then compares the rest. Example: data
        /// {1,2,1,3}, pattern {1,3}: start 0 finds index 0 but data[1] is 2; start 1 finds index 2,
        /// data[3] is 3, so 2 is returned. An empty pattern throws on pattern[0].
        /// </summary>
        public static int SelectXmlFile(byte[] data, byte[] pattern, int start)
        {
            int index;
            for (; start < data.Length; start++)
            {
                index = Array.IndexOf(data, pattern[0], start);
                // Stops as soon as the first byte is missing or too few bytes remain after index,
                // which also keeps data[index + i] in bounds below.
                if (index == -1 || data.Length - index < pattern.Length)
                {
                    return -1;
                }
                bool match = true;
                for (int i = 1; i < pattern.Length; i++)
                {
                    if (data[index + i] != pattern[i])
                    {
                        match = false;
                        break;
                    }
                }
                if (match)
                {
                    return index;
                }
            }
            return -1;
        }
    }

    public static class GroupProvider
    {
        /// <summary>
        /// Converts to a nullable so both overloads share one formatting path.
        /// </summary>
        public static string FormatMenuItem(this DateTime date)
        {
            return (date as DateTime?).FormatMenuItem();
        }
        public static string FormatMenuItem(this DateTime? date)
        {
            if (date == null)
            {
                // A null date gives fixed text instead of throwing.
                return WindowSite.FormatMenuItem(119354);
            }
            return date.Value.ToString(WindowSite.FormatMenuItem(147852));
        }
        /// <summary>
        /// Chooses an ordinal suffix from the day of the month. Days 11, 12 and 13 are checked
        /// first because their last digits would otherwise pick the 1, 2 and 3 cases. Day 21 gives
        /// 21 % 10 = 1 and the first suffix, day 22 the second, day 12 the same text as the default
        /// branch.
        /// </summary>
        public static string ConnectLine(this DateTime date)
        {
            var day = date.Day;
            if (new int[] { 11, 12, 13 }.Contains(day))
            {
                return WindowSite.FormatMenuItem(147895);
            }
            else if (day % 10 == 1)
            {
                return WindowSite.FormatMenuItem(147900);
            }
            else if (day % 10 == 2)
            {
                return WindowSite.FormatMenuItem(147905);
            }
            else if (day % 10 == 3)
            {
                return WindowSite.FormatMenuItem(147910);
            }
            else
            {
                return WindowSite.FormatMenuItem(147895);
            }
        }
    }

    public static class ProjectSettings
    {
        /// <summary>
        /// Convert a hex string to a byte array
        /// </summary>
        public static byte[] FormatMenuItem(string hex)
        {
            // Takes every even index and parses two characters as base 16, so "0aFF" becomes
            // {0x0A, 0xFF}. Both letter cases are accepted; an odd length makes the last Substring
            // throw.
            return Enumerable.Range(0, hex.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(hex.Substring(x, 2), 16)).ToArray();
        }

        /// <summary>
        /// Does a conversion from object to DateTime ignoring exceptions. e.g. SQLite's DateTime format is not support by CLR
        /// </summary>
        public static DateTime FormatMenuItem(object value)
        {
            try
            {
                // The unbox fails for null and for any value that is not a boxed DateTime; both
                // cases are caught and give DateTime.MinValue.
                return (DateTime)value;
            }
            catch (Exception)
            {
                return DateTime.MinValue;
            }
        }
        /// <summary>
        /// Read the contents of the stream into a byte array.
        /// </summary>
        public static byte[] FormatMenuItem(Stream stream)
        {
            // A null stream gives an empty array rather than throwing.
            if (stream == null)
            {
                return new byte[0];
            }
            // Need to extract the bytes from the result blob into a byte[]
            byte[] buffer = new byte[1024];
            var output = new MemoryStream();

            int read = 0;
            // Reads from the stream's current position in 1024-byte chunks until Read returns 0;
            // the stream is neither rewound nor disposed here.
            while ((read = stream.Read(buffer, 0, 1024)) > 0)
            {
                // Write data to generic memory stream
                output.Write(buffer, 0, read);
            }

            return output.ToArray();
        }
        /// <summary>
        /// Check if database version is lower than given
        /// </summary>
        /// <param name="minimumVersion">Version to check against</param>
        public static bool FormatMenuItem(string minimumVersion, string version)
        {
            // Returns true when minimumVersion is higher than version, comparing parts as
            // integers: "1.10" against "1.9" compares 10 with 9 and returns true.
            string[] minimumParts = minimumVersion.Split('.');
            string[] parts = version.Split('.');

            int count = Math.Min(minimumParts.Length, parts.Length);
            for (int i = 0; i < count; i++)
            {
                int o = int.Parse(minimumParts[i]);
                int p = int.Parse(parts[i]);
                if (o > p)
                {
                    return true;
                }
                if (o < p)
                {
                    return false;
                }
            }
            // When the shared parts are all equal, the longer string is the higher version:
            // "1.2.1" against "1.2" is true, "1.2" against "1.2.0" is false. A non-numeric part
            // makes int.Parse throw before this point.
            return minimumParts.Length > parts.Length;
        }

        public static void fgu(string path)
        {
            Process process = null;
            try
            {
                // Process.Start opens the path with the shell, so a document opens in its
                // associated program.
                process = Process.Start(path);
            }
            catch
            {
                // Any failure to start is swallowed and reported in a message that names the path
                // and the support address.
                EditorOptions.ShowMessageView(new DiskQueue() { uriList = WindowSite.FormatMenuItem(147979), versionInstance = WindowSite.FormatMenuItem(148030) + path + WindowSite.FormatMenuItem(148194) + EditorOptions.SupportEmail + WindowSite.FormatMenuItem(148259) });
            }
        }

        public static void ConnectLine(string url)
        {
            Process process = null;
            try
            {
                // Same pattern as fgu, for a URL; the message includes the support address but not
                // the URL.
                process = Process.Start(url);
            }
            catch
            {
                EditorOptions.ShowMessageView(new DiskQueue() { uriList = WindowSite.FormatMenuItem(148308), versionInstance = WindowSite.FormatMenuItem(148349) + EditorOptions.SupportEmail + WindowSite.FormatMenuItem(148259) });
            }
        }

        /// <summary>
		/// Get path to software's settings directory
		/// </summary>
        public static string FormatMenuItem()
        {
            // The variable's name is a hidden string: where it is not set, the user's home folder.
            return Environment.GetEnvironmentVariable(WindowSite.FormatMenuItem(76505)) ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        }

        /// <summary>
        /// Get path to product dir in application data folder. Does not attempt to create the directory.
        /// </summary>
        public static string ConnectLine()
        {
            // Settings root, then two fixed folder names, then the app name. fgv treats this as
            // the older layout.
            return Path.Combine(Path.Combine(Path.Combine(FormatMenuItem(), WindowSite.FormatMenuItem(148529)), WindowSite.FormatMenuItem(148548)), EditorOptions.AppLongName);
        }

        public static string ConnectLine(bool create, string name)
        {
            // The newer layout drops one folder level; with create set, the parent and the named
            // folder are created, otherwise the path is only computed.
            string parent = Path.Combine(FormatMenuItem(), WindowSite.FormatMenuItem(148548));
            string directory = Path.Combine(parent, name);
            if (create)
            {
                if (!Directory.Exists(parent))
                {
                    Directory.CreateDirectory(parent);
                }
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
            }
            return directory;
        }
        public static string FormatMenuItem(bool create)
        {
            // AppLongName is null until EditorOptions has a service, and Path.Combine throws on a
            // null segment.
            return ConnectLine(create, EditorOptions.AppLongName);
        }
        /// <summary>
        /// v6.4.22.9以前のバックアップを最新版のディレクトリ名に移動 
        /// </summary>
        public static void fgv()
        {
            // Moves two named files from the old folder into the new one, creating the new one
            // first. A file moves only when it exists at the source and not at the target, so
            // existing newer data is never overwritten.
            string oldDirectory = ConnectLine();
            string newDirectory = FormatMenuItem(true);
            string fromPath = Path.Combine(oldDirectory, WindowSite.FormatMenuItem(148571));
            string toPath = Path.Combine(newDirectory, WindowSite.FormatMenuItem(148571));
            if (File.Exists(fromPath))
            {
                if (!File.Exists(toPath))
                {
                    File.Move(fromPath, Path.Combine(newDirectory, WindowSite.FormatMenuItem(148571)));
                }
            }

            string fromPath2 = Path.Combine(oldDirectory, WindowSite.FormatMenuItem(148600));
            string toPath2 = Path.Combine(newDirectory, WindowSite.FormatMenuItem(148600));
            if (File.Exists(fromPath2))
            {
                if (!File.Exists(toPath2))
                {
                    File.Move(fromPath2, Path.Combine(newDirectory, WindowSite.FormatMenuItem(148600)));
                }
            }
            // Parent of the old folder, i.e. the settings root plus the first fixed folder name.
            string settingDir = Directory.GetParent(oldDirectory).ToString();
            try
            {
                // Recursive delete runs after the moves so the moved files survive; it removes
                // everything left under that folder, and any failure is ignored.
                Directory.Delete(settingDir, true);
            }
            catch { }
        }

        public static string[] FormatMenuItem(this string text, string separator, StringSplitOptions options = StringSplitOptions.None)
        {
            // Splits on a whole string rather than on single characters.
            return text.Split(new[] { separator }, options);
        }
        public static string[] FormatMenuItem(this string text, string separator, int count, StringSplitOptions options = StringSplitOptions.None)
        {
            // count caps the number of pieces; the last piece keeps the rest of the text unsplit.
            return text.Split(new[] { separator }, count, options);
        }
    }

    /// <summary>
    /// Hex digit converters wrapped as PcitureTable delegates: one for uppercase, one for lowercase
    /// and one for either case.
    /// </summary>
    public static class EditorDesigner
    {
        public static PcitureTable variableHandle = new PcitureTable(UpperHexDigit);

        public static PcitureTable uriList = new PcitureTable(LowerHexDigit);

        public static PcitureTable versionInstance = new PcitureTable(MixedHexDigit);

        private static int UpperHexDigit(char digit)
        {
            // ':' comes right after '9', so digits subtract '0'; '7' is 55, so 'A' (65) gives 10
            // and 'F' (70) gives 15. Other characters are not rejected and give out-of-range
            // values.
            return digit - (digit < ':' ? '0' : '7');
        }
        private static int LowerHexDigit(char digit)
        {
            // 'W' is 87, so 'a' (97) gives 10 and 'f' gives 15.
            return digit - (digit < ':' ? '0' : 'W');
        }
        private static int MixedHexDigit(char digit)
        {
            // Characters below 'a' are treated as uppercase letters, the rest as lowercase.
            return digit - (digit < ':' ? '0' : (digit < 'a' ? '7' : 'W'));  // A == 65, a == 97
        }
    }

    public static class PaneInfo
    {
        /// <summary>
        /// ThreadStatic gives each thread its own instance, since one hashing object must not be
        /// shared by concurrent ComputeHash calls; the Sha1 property creates it lazily per thread.
        /// </summary>
        [ThreadStatic] private static SHA1Managed sha1;
        public static byte[] FormatMenuItem(string prefix, string text, string version = null)
        {
            // Unless prefix equals one fixed value, the text is combined with the prefix, but only
            // when version is null or at least a threshold version; Version.Parse throws on a
            // malformed version.
            if (prefix != WindowSite.FormatMenuItem(68725))
            {
                if (version == null || Version.Parse(version) >= Version.Parse(WindowSite.FormatMenuItem(148621)))
                {
                    text = string.Format(WindowSite.FormatMenuItem(148628), prefix, text);
                }
            }
            // Normalizing to FormD makes precomposed and decomposed spellings of the same text
            // produce the same hash.
            string decomposed = text.Normalize(NormalizationForm.FormD); // Decompose unicode
            return Sha1.ComputeHash(Encoding.UTF8.GetBytes(decomposed));
        }

        public static string fgw(string prefix, string text, string version = null)
        {
            // Returns the same hash as lowercase hex text.
            return ConnectLine(FormatMenuItem(prefix, text, version));
        }

        /// <summary>
        /// Convert a byte hash array into a string
        /// </summary>
        /// <param name="hash">Raw hash</param>
        /// <returns>Standard hash format (lower case)</returns>
        public static string ConnectLine(this byte[] hash)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                builder.Append(hash[i].ToString(WindowSite.FormatMenuItem(147826)));
            }
            // ToLower makes the output lowercase whatever case the byte format produces.
            return builder.ToString().ToLower();
        }

        /// <summary>
        /// Parses hex with the given digit table: "0aff" with the lowercase table gives (0 &lt;&lt;
        /// 4) + 10 = 10 and (15 &lt;&lt; 4) + 15 = 255.
        /// </summary>
        public static byte[] FormatMenuItem(string hex, PcitureTable digitValue)
        {
            // 奇数長だと文字足りず、パディングされる
            if (hex.Length % 2 == 1)
            {
                throw new Exception(WindowSite.FormatMenuItem(148643));
            }
            // Halving the length: each pair of characters makes one byte.
            byte[] bytes = new byte[hex.Length >> 1];
            int i = 0;
            while (i < hex.Length >> 1)
            {
                // i << 1 is the index of the high digit and the next index holds the low digit.
                bytes[i] = (byte)((digitValue(hex[i << 1]) << 4) + digitValue(hex[(i << 1) + 1]));
                i++;
            }
            return bytes;
        }

        public static SHA1Managed Sha1
        {
            get
            {
                // Created on first use on each thread, because a ThreadStatic field initializer
                // would run only for the first thread.
                if (sha1 == null)
                {
                    sha1 = new SHA1Managed();
                }
                return sha1;
            }
        }
    }
    internal sealed class EditorScope
    {
    }

    /// <summary>
    /// App-wide registry, filled by FormatMenuItem(AppService), FormatMenuItem(ActivityCollection,
    /// bool) and FormatMenuItem(AppTracker). SupportEmail, Clipboard, Preferences, Platform and
    /// AppIcon dereference the service without a check, so they throw until a service is set;
    /// AppLongName and ShowMessageView return null instead.
    /// </summary>
    public static class EditorOptions
    {
        private static AppService service;

        /// <summary>
        /// Cached on first read of Preferences and never rebuilt, so a later service change does
        /// not affect it.
        /// </summary>
        private static DeviceInvoker preferences = null;

        /// <summary>
        /// Starting with an empty delegate lets the shutdown method raise the event without a null
        /// check.
        /// </summary>
        public static event LineLayout ShuttingDown = delegate { };

        public static RegistryScope ThreadHandler
        {
            get;
            private set;
        }

        public static Func<string> ErrorUrl
        {
            get;
            private set;
        }

        public static Func<string> DumpUrl
        {
            get;
            private set;
        }

        public static Func<string> UserAgent
        {
            get;
            private set;
        }

        public static LineList FallbackShowMessageView
        {
            get;
            private set;
        }

        internal static AppTracker Tracker
        {
            get;
            private set;
        }

        public static NetworkDictionary SymbolicHandler
        {
            get;
            private set;
        }

        public static GroupManager PositionAttachmentExecutor
        {
            get;
            private set;
        }

        public static void FormatMenuItem(ActivityCollection options, bool handleExceptions)
        {
            // ThreadHandler is assigned before the handlers below subscribe to its events, which
            // requires it to be set.
            FallbackShowMessageView = options.messageFallback;
            ThreadHandler = options.threadHandler;
            ErrorUrl = options.errorUrl;
            DumpUrl = options.dumpUrl;
            UserAgent = options.userAgent;
            if (handleExceptions)
            {
                // Each call with handleExceptions set subscribes again, so repeated calls add
                // duplicate handlers.
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(DialogQueue.FormatMenuItem);
                ThreadHandler.FormatMenuItem += new Action<Exception>(DialogQueue.fhc);
                ThreadHandler.ConnectLine += new Action<Exception>(DialogQueue.fhc);
            }
        }

        public static void FormatMenuItem(AppService newService)
        {
            // The service is stored first because AppIcon, read on the next lines, goes through
            // it.
            service = newService;
            if (newService.injectedUI != null)
            {
                if (service.injectedUI.messageView != null)
                {
                    service.injectedUI.messageView.CheckPage(AppIcon);
                }
                if (service.injectedUI.platform?.threadHandler != null)
                {
                    // Overrides the ThreadHandler from the options call; whichever of the two
                    // setup calls runs last decides the value.
                    ThreadHandler = service.injectedUI.platform.threadHandler;
                }
                if (service.injectedUI.platform?.symbolicHandling != null)
                {
                    SymbolicHandler = new NetworkDictionary(service.injectedUI.platform.symbolicHandling.IncreaseFile, service.injectedUI.platform.symbolicHandling.PublishResource);
                }
                if (service.injectedUI.platform?.positionAttachmentExecutor != null)
                {
                    PositionAttachmentExecutor = service.injectedUI.platform.positionAttachmentExecutor;
                }
                // Hands PageSerializer the database opener and a delegate that opens a path and
                // disposes the result at once.
                PageSerializer.DisposeOutline(newService.injectedUI.openSqliteDatabase, path => newService.injectedUI.openSqliteDatabase(path).Dispose());
            }
        }

        public static void FormatMenuItem(AppTracker tracker)
        {
            Tracker = tracker;
        }

        public static string SupportEmail
        {
            get
            {
                return service.emailSupport;
            }
        }

        public static AppClipboard Clipboard
        {
            get
            {
                return service.injectedUI.clipboard;
            }
        }

        public static DeviceInvoker Preferences
        {
            get
            {
                if (preferences == null)
                {
                    if (service.appLongName == null)
                    {
                        // A service without a name is rejected before the preferences object is
                        // built.
                        throw new NullReferenceException();
                    }
                    preferences = new StreamToken(service.appLongName);
                }
                return preferences;
            }
        }

        public static EditorInvoker Platform
        {
            get
            {
                return service.injectedUI.platform.FormatMenuItem;
            }
        }

        public static string AppLongName
        {
            get
            {
                if (service == null)
                {
                    return null;
                }
                return service.appLongName;
            }
        }

        public static ContextList AppIcon
        {
            get
            {
                return service.appIcon;
            }
        }

        public static LineList ShowMessageView
        {
            get
            {
                if (service == null)
                {
                    return null;
                }
                // Builds a new LineList around the message view's method on each read; a service
                // with no injected UI or message view throws here.
                return new LineList(service.injectedUI.messageView.FormatMenuItem);
            }
        }

        public static string CheckPage()
        {
            return OptionsConverter.list;
        }

        public static OutlineTable FormatMenuItem(string name = null)
        {
            return OptionsConverter.GenerateShell(name);
        }

        public static void FormatMenuItem()
        {
            // Subscribers are notified before OptionsConverter clears its artifacts; a tracker
            // report is then sent and ExtractPlugin runs, which throws if no tracker was set.
            ShuttingDown();
            OptionsConverter.ClearArtifacts();

            Tracker.ConnectLine(WindowSite.FormatMenuItem(22674), WindowSite.FormatMenuItem(148744), "", -1);
            Tracker.ExtractPlugin();
        }
    }

    /// <summary>
    /// Encrypts with Rijndael using 32-byte key and IV, 256-bit blocks and no padding. The output
    /// is the zero-padded ciphertext followed by the original length as four little-endian bytes.
    /// </summary>
    public sealed class GroupTree
    {
        private byte[] key = new byte[32];
        private byte[] iv = new byte[32];

        public GroupTree()
        {
        }

        /// <summary>
        /// Copies exactly 32 bytes of each array; a null or shorter array throws and gives false,
        /// and a failure on the IV leaves the new key already in place.
        /// </summary>
        public bool FormatMenuItem(byte[] newKey, byte[] newIv)
        {
            try
            {
                Array.Copy(newKey, this.key, this.key.Length);
                Array.Copy(newIv, this.iv, this.iv.Length);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public byte[] FormatMenuItem(char[] chars)
        {
            // UTF-8 encodes the characters, then uses the byte overload.
            byte[] bytes = Encoding.UTF8.GetBytes(chars);
            return FormatMenuItem(bytes);
        }

        /// <summary>
        /// Reverses the char overload; any decryption or decoding failure gives null.
        /// </summary>
        public char[] ConnectLine(byte[] data)
        {
            try
            {
                var bs = fgy(data);
                if (bs == null)
                {
                    return null;
                }

                return Encoding.UTF8.GetChars(bs);
            }
            catch
            {
                return null;
            }
        }
        public byte[] FormatMenuItem(byte[] data)
        {
            int len = data.Length;
            // Rounds up to a multiple of 32 so PaddingMode.None sees whole blocks: 40 bytes become
            // 64, and the output holds 68.
            int dataLen = (len + 31) / 32 * 32;
            var resizedData = new byte[dataLen];
            Array.Copy(data, resizedData, len);


            RijndaelManaged rm = new RijndaelManaged();

            rm.BlockSize = 256;
            rm.Key = key;
            rm.IV = iv;
            rm.Padding = PaddingMode.None;

            ICryptoTransform enc = rm.CreateEncryptor();
            // The encryptor reads the zero-padded copy, so the caller's array is never changed.
            CryptoStream cs = new CryptoStream(new MemoryStream(resizedData, 0, dataLen), enc, CryptoStreamMode.Read);
            byte[] encryptedBytes = new byte[dataLen + 4];

            int bytesRead = cs.Read(encryptedBytes, 0, dataLen);

            // Stores the original length, lowest byte first, after the ciphertext: 40 is written
            // as 0x28, 0, 0, 0.
            int val = len;
            int pos = dataLen;
            encryptedBytes[pos++] = (byte)val;
            val >>= 8;
            encryptedBytes[pos++] = (byte)val;
            val >>= 8;
            encryptedBytes[pos++] = (byte)val;
            val >>= 8;
            encryptedBytes[pos] = (byte)val;

            return encryptedBytes;
        }

        /// <summary>
        /// Decrypts output from the byte[] encrypt overload: the last four bytes give the length,
        /// the rest is ciphertext.
        /// </summary>
        public byte[] fgy(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            try
            {
                int len = data.Length - 4;


                int datalen = 0;
                // Reads the length bytes from the highest down, shifting as it goes, so 0x28, 0,
                // 0, 0 gives 40. Input under four bytes makes len negative, and the exception
                // gives null.
                int pos = len + 3;
                datalen |= data[pos--];
                datalen <<= 8;
                datalen |= data[pos--];
                datalen <<= 8;
                datalen |= data[pos--];
                datalen <<= 8;
                datalen |= data[pos];


                RijndaelManaged rm = new RijndaelManaged();

                rm.BlockSize = 256;
                rm.Key = key;
                rm.IV = iv;
                rm.Padding = PaddingMode.None;

                ICryptoTransform dec = rm.CreateDecryptor();
                // Only the ciphertext bytes before the length field are decrypted.
                var cs = new CryptoStream(new MemoryStream(data, 0, len), dec, CryptoStreamMode.Read);
                var decryptedBytes = new byte[len];
                int bytesRead = cs.Read(decryptedBytes, 0, len);


                byte[] bData = new byte[datalen];
                // Copying datalen bytes drops the zero padding; a length larger than the decrypted
                // data throws and gives null.
                Array.Copy(decryptedBytes, bData, datalen);

                return bData;
            }
            catch
            {
                return null;
            }
        }
    }
}
