using System.Globalization;

namespace merged
{
    public static class ImageSite
    {

        /// <summary>
        /// Only the first character is upper-cased. Null and empty strings are returned as they
        /// are.
        /// </summary>
        public static string IncreaseFile(this string a)
        {
            if (string.IsNullOrEmpty(a))
                return a;

            return char.ToUpper(a[0]).ToString() + a.Substring(1);
        }

        public static string PublishResource(this string a)
        {
            // ToTitleCase leaves words written entirely in capitals unchanged.
            return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(a);
        }
    }
}
