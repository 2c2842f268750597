using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace HappyFridayClient
{
    public static class Remote
    {
        public static readonly Encoding defaultEncoding = Encoding.GetEncoding(Program.defaultEncodingName);
        public static readonly Encoding utf8noBOM = new UTF8Encoding();

        /// <summary>
        /// Keeps renaming until the name is taken by neither a file nor a folder at the moment of
        /// the check.
        /// </summary>
        public static string getCounteredName(string txtFileName)
        {
            while (File.Exists(txtFileName) || Directory.Exists(txtFileName))
            {
                txtFileName = getNewFileName(txtFileName);
            }
            return txtFileName;
        }

        /// <summary>
        /// Example: "notes-3.txt" splits into "notes-3" and " txt", the numeric tail 3 becomes 4,
        /// and "notes-", 4 and " txt" go into Program.fileCounter.
        /// </summary>
        private static string getNewFileName(string txtFileName)
        {
            char[] filenameArray = txtFileName.ToCharArray();

            string strVersion = getFilenameVersion(filenameArray);

            if (strVersion == null)
            {
                strVersion = "";
            }

            int intExtentionChars = strVersion.Length;

            if (intExtentionChars > 0)
            {
                // Cuts the extension and its dot; the dot is not put back, only the space-prefixed
                // extension is passed to the format.
                txtFileName = txtFileName.Substring(0, txtFileName.Length - intExtentionChars - 1);
                strVersion = " " + strVersion;
            }

            int idx = txtFileName.LastIndexOf('-');

            // A name ending in '-' has no number to raise, so Program.versioniMax fills the
            // counter slot.
            if (idx == txtFileName.Length - 1)
                return String.Format(Program.fileCounter, txtFileName, Program.versioniMax, strVersion);

            int version;

            // With no '-' or a non-numeric tail the whole name is kept and Program.pdf fills the
            // counter slot.
            if (idx == -1 || !int.TryParse(txtFileName.Substring(idx + 1), out version))
                return String.Format(Program.fileCounter, txtFileName, Program.pdf, strVersion);

            // At int.MaxValue the increment wraps to a negative number.
            return String.Format(Program.fileCounter, txtFileName.Substring(0, idx + 1), ++version, strVersion);
        }

        public static string getIndexableFileName(string filename, int maxlength = 50)
        {
            // Normalize decomposed chars and remove accents
            string namenotaccents = RemoveDiacritics(filename);
            // Exclude punctuation and symbols
            string cleannamenotaccents = System.Text.RegularExpressions.Regex.Replace(namenotaccents, Program.word, "");
            // Repleace strings of spaces with only one space
            string pregnamenotaccents = System.Text.RegularExpressions.Regex.Replace(cleannamenotaccents, Program.whitespace, Program.obj5).Trim();
            // Shorten filename (only need for the beginning of the filename to be indexed)
            string shortname = pregnamenotaccents.Substring(0, maxlength > pregnamenotaccents.Length ? pregnamenotaccents.Length : maxlength).Trim();
            // Prevent keyword conflicts in SQlite
            string[] keywordListSQLite = { "abort", "action", "add", "after", "all", "alter", "analyze", "and", "as", "asc", "attach", "autoincrement", "before", "begin", "between", "by", "cascade", "case", "cast", "check", "column" };
            // Only an exact whole-name match counts; the test ignores case but the returned name
            // keeps it, so "Add" becomes "Add#".
            string filenameSQLiteSafe = shortname.ToLower();

            for (int i = 0; i < keywordListSQLite.Length; i++)
            {
                if (filenameSQLiteSafe == keywordListSQLite[i])
                {
                    shortname += "#";
                    break;
                }
            }
            return shortname;
        }

        /// <summary>
        /// FormD splits "é" into "e" plus a combining mark; dropping NonSpacingMark leaves "e", and
        /// FormC recomposes what remains.
        /// </summary>
        private static string RemoveDiacritics(string s)
        {
            String normalizedString = s.Normalize(NormalizationForm.FormD);
            int nLen = normalizedString.Length;
            StringBuilder stringBuilder = new StringBuilder();

            for (int i = 0; i < nLen; i++)
            {
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(normalizedString[i]) != System.Globalization.UnicodeCategory.NonSpacingMark)
                    stringBuilder.Append(normalizedString[i]);
            }

            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// Never returns null: a null object or a null ToString result both give "".
        /// </summary>
        public static string getKeyString(object innerText)
        {
            if (innerText == null)
                return "";
            string keystring = innerText.ToString();
            if (keystring == null)
                return "";
            return keystring;
        }

        public static string joinStrings(string[] stringArr, string separator)
        {
            // A null array throws here, before the empty check.
            StringBuilder joinedStringArr = new StringBuilder(stringArr.Length * 3);
            if (stringArr.Length == 0)
                return "";
            foreach (string currellem in stringArr)
            {
                joinedStringArr.Append(currellem).Append(separator);
            }
            // Drops the trailing separator, e.g. {"a","b"} with "," builds "a,b," and returns
            // "a,b"; null elements add nothing.
            return joinedStringArr.ToString(0, joinedStringArr.Length - separator.Length);
        }

        public static string MedocoffsetString(long intmedocoffset)
        {
            // Zero maps to Program.emptyStr instead of being formatted.
            if (intmedocoffset == 0)
                return Program.emptyStr;

            return String.Format(Program.format, intmedocoffset);
        }

        private static string getFilenameVersion(string filename)
        {
            return getFilenameVersion(filename.ToCharArray());
        }

        /// <summary>
        /// Returns the text after the last dot, or null when there is no dot or a '/' comes after
        /// it, e.g. "dir.v2/file" gives null. Only '/' counts as a separator, and a trailing dot
        /// gives "".
        /// </summary>
        private static string getFilenameVersion(char[] filename)
        {
            int idx = Array.LastIndexOf(filename, '/');

            if (idx == -1)
                idx = 0;

            int idxdot = Array.LastIndexOf(filename, '.') + 1;

            if (idxdot == 0 || idx > idxdot)
                return null;

            return new string(filename).Substring(idxdot, filename.Length - idxdot);
        }

        public static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat((Program.stringFormat), b);
            return hex.ToString();
        }

        public static string ByteArrayToHex(byte b)
        {
            return ByteArrayToHex(new byte[] { b });
        }

        public static string ByteArrayToHex(byte[] ba)
        {
            StringBuilder hex = new StringBuilder();
            for (int i = 0; i < ba.Length; i++)
                hex.Append(ba[i].ToString((Program.hexFormat)));
            return hex.ToString();
        }

        public static int IndexOf(byte[] arrayToSearchThrough, byte[] patternToFind)
        {
            return IndexOf(arrayToSearchThrough, patternToFind, 0);
        }

        /// <summary>
        /// patternToFind needs at least one byte, because index 0 is read on every pass.
        /// </summary>
        public static int IndexOf(byte[] arrayToSearchThrough, byte[] patternToFind, int startIndex)
        {
            for (; startIndex < arrayToSearchThrough.Length; startIndex++)
            {
                // Jumps straight to the next occurrence of the first pattern byte; the loop
                // increment then moves past a failed candidate.
                startIndex = Array.IndexOf(arrayToSearchThrough, patternToFind[0], startIndex);

                // Stops early once fewer bytes remain than the pattern holds, so the inner loop
                // never reads past the end.
                if (startIndex == -1 || arrayToSearchThrough.Length - startIndex < patternToFind.Length)
                    return -1;

                // Optimized so only the first element of the pattern is checked when search for a match.
                bool match = true;
                for (int i = 1; i < patternToFind.Length; i++)
                {
                    if (arrayToSearchThrough[startIndex + i] != patternToFind[i])
                    {
                        match = false;
                        break;
                    }
                }
                if (match)
                    return startIndex;
            }
            return -1;
        }


    }


    public static class Extensions
    {
        public static string toIndexableString(this DateTime me)
        {
            return toIndexableString((DateTime?)me);
        }

        public static string toIndexableString(this DateTime? me)
        {
            // A null date gives Program.NullStr rather than a formatted string.
            if (!me.HasValue)
                return Program.NullStr;

            DateTime day = me.Value;
            return day.ToString(Program.isodilvFormat);
        }

        public static string daySuffix(this DateTime me)
        {
            int day = me.Day;
            // 11, 12 and 13 are checked before the last-digit rules, so 12 gives th while 21 gives
            // st.
            if (new[] { 11, 12, 13 }.Contains(day))
                return Program.th;
            if (day % 10 == 1)
                return Program.st;
            if (day % 10 == 2)
                return Program.nd;
            if (day % 10 == 3)
                return Program.rd;
            return Program.th;
        }



    }

}
