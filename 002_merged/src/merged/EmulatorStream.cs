using System.Security.Cryptography;
using System.Text;

namespace merged
{
    /// <summary>
    /// A file of a device backup: where it sits in its domain, the domain, its key data and
    /// protection class, and its stored properties.
    /// </summary>
    public abstract class EmulatorStream
    {
        /// <summary>
        /// The file's path inside its domain.
        /// </summary>
        public string bss;

        /// <summary>
        /// The domain the file belongs to.
        /// </summary>
        public string lineAvailable;

        /// <summary>
        /// The wrapped key of an encrypted file.
        /// </summary>
        public byte[] bst;

        /// <summary>
        /// The protection class; above 0 the file is encrypted with the key in bst.
        /// </summary>
        public int bsu;

        /// <summary>
        /// The file's stored properties, such as its size and date.
        /// </summary>
        public ActivityLayout bsv;

        /// <summary>
        /// The name under which a backup stores a file: the lower-case hex SHA-1 of
        /// "domain-path".
        /// </summary>
        public static string CopyAddin(string domain, string path)
        {
            using (SHA1 sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(domain + "-" + path));
                StringBuilder name = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                    name.Append(b.ToString("x2"));
                return name.ToString();
            }
        }
    }
}
