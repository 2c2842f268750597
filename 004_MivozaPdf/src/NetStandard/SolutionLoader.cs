// MD5 for the standard security handler (file and object keys). Missing from the tree; written from
// its callers on System.Security.Cryptography.
using System.Security.Cryptography;

namespace Mivoza.Pdf.NetStandard
{
    internal class SolutionLoader
    {
        private MD5 md5 = MD5.Create();

        internal byte[] RebuildMethod(byte[] data)
        {
            return this.RebuildMethod(data, 0, data.Length);
        }

        internal byte[] RebuildMethod(byte[] data, int offset, int count)
        {
            return this.md5.ComputeHash(data, offset, count);
        }

        /// <summary>
        /// Starts a new hash.
        /// </summary>
        internal void TestDialog()
        {
            this.md5.Initialize();
        }
    }
}
