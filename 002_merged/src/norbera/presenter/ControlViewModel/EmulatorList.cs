using System;
using System.Globalization;

namespace norbera.presenter.ControlViewModel
{
    public static class EmulatorList
    {
        /// <summary>
        /// Capitalises only the first character. Null and empty input are returned unchanged.
        /// </summary>
        public static string ResolveTextFile(this string s)
        {
            if (s == null || s.Length == 0)
                return s;

            return char.ToUpper(s[0]) + s.Substring(1);
        }
        public static string SplitCommand(this string input)
        {
            TextInfo info = CultureInfo.CurrentCulture.TextInfo;
            // Uses the current culture, so results can vary by machine locale.
            return info.ToTitleCase(input);
        }
    }
}
