using Newtonsoft.Json;
using System;
using System.Security.Cryptography;
using System.Text;
using merged;

namespace HappyFridayClient
{
    public static class StreamProvider
    {
        /// <summary>
        /// Each thread gets its own instance, because one hash object must not be shared across
        /// threads.
        /// </summary>
        [ThreadStatic]
        static SHA1Managed _sha1Managed;
        public static byte[] SignObject(string slashFile, string main, string app = null)
        {
            // The Models.invoiceFromBuffer kind always hashes the raw text. Other kinds are
            // wrapped by Program.template when app is null or at least Client.version5, and a
            // malformed version string throws.
            if (slashFile != Models.invoiceFromBuffer)
            {
                if (app == null || Version.Parse(app) >= Version.Parse(Client.version5))
                {
                    main = String.Format(Program.template, slashFile, main);
                }
            }

            return sha1Managed.ComputeHash(Encoding.UTF8.GetBytes(main));
        }

        public static string GetSignForObject(string slashFile, string main, string app = null)
        {
            return ParseMess(SignObject(slashFile, main, app));
        }

        public static string ParseMess(this byte[] array)
        {
            StringBuilder decoded = new StringBuilder();
            for (int i = 0; i < array.Length; i++)
            {
                decoded.Append(array[i].ToString((Program.hexFormat)));
            }
            return decoded.ToString().ToLower();
        }

        /// <summary>
        /// The first character of each pair is the high nibble, e.g. "1f" with AltHexCharToByte
        /// gives (1 &lt;&lt; 4) + 15 = 31; an odd length throws.
        /// </summary>
        public static byte[] ParseMess(string signString, ConnectionSite asciiCharToByte)
        {
            if (signString.Length % 2 == 1)
                throw new Exception(Client.functew);
            byte[] signBytes = new byte[signString.Length >> 1];
            for (var i = 0; i < (signString.Length >> 1); ++i)
            {
                signBytes[i] = (byte)((asciiCharToByte(signString[i << 1]) << 4) + (asciiCharToByte(signString[(i << 1) + 1])));
            }
            return signBytes;
        }

        public static SHA1Managed sha1Managed
        {
            // Created lazily because a ThreadStatic field initializer would run only on the first
            // thread, leaving other threads null.
            get { return _sha1Managed ?? (_sha1Managed = new SHA1Managed()); }
        }
    }
}
