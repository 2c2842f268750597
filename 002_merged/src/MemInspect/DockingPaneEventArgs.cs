using System;
using System.Text;
using System.Security.Cryptography;
using merged;

namespace MemInspect
{
    internal sealed class DockingPaneEventArgs
    {
        public DockingPaneEventArgs() { }
        /// <summary>
        /// Returns false without checking the key when the resolver reports true for the password.
        /// Otherwise the salt bytes are the key block and hashAlgorithm acts as the password.
        /// </summary>
        public static bool ToggleRegistry(
                                string password,
                                byte[] saltBytes,
                                string hashAlgorithm)
        {
            if (DockingPaneResolver.ToggleRegistry(password, "tw") == true)
            {
                return false;
            }
            return ToggleRegistry(saltBytes, hashAlgorithm);
        }
        public static byte[] ToggleRegistry(
                                string password,
                                byte[] saltBytes,
                                int iterations)

        {
            // PBKDF2 producing 32 bytes, which then pass through both SolutionHelper calls.
            return SolutionHelper.BuildDisk(SolutionHelper.ToggleRegistry
                       ((new Rfc2898DeriveBytes(password, saltBytes, iterations).GetBytes(32))));
        }
        protected static bool ToggleRegistry(byte[] input,
                                      string hashAlgorithm)
        {
            // The last block read starts at offset 72 and is 16 bytes long, so 72 + 16 = 88 bytes
            // are needed.
            if (input.Length < 88)
            {
                throw (new Exception("Bad length."));
            }
            byte[] encryptedEncryptionKey = new byte[8];
            Buffer.BlockCopy(input, 0, encryptedEncryptionKey, 0, 8);

            // The first 8 bytes of the block are the salt, with 2000 iterations.
            byte[] cryptoKeyIv = ToggleRegistry(hashAlgorithm, encryptedEncryptionKey, 2000);
            byte[] encryptionKey = new byte[16];
            SolutionHelper.ToggleRegistry(cryptoKeyIv, input, 72, ref encryptionKey, 0);
            int x;
            // Bytes 4 to 15 of the decoded key, each XORed with 12, must equal input bytes 60 to
            // 71. Bytes 0 to 3 are never compared.
            for (x = 4; x < 16; x++)
            {
                if ((encryptionKey[x] ^ 12) != input[56 + x])
                {
                    break;
                }
            }
            if (x < 16)
            {
                return false;
            }
            byte[] pbtCryptBuffer = new byte[64];
            int index = 0;

            // Four 16-byte blocks fill the 64-byte buffer. Each decoded block is XORed with the 16
            // input bytes just before it; for example, the block at 24 is XORed with bytes 8 to
            // 23.
            for (x = 0; x < 4; x++)
            {
                SolutionHelper.ToggleRegistry(cryptoKeyIv, input, 24 + index, ref pbtCryptBuffer, index);
                PageOptions.ToggleRegistry(ref pbtCryptBuffer, index,
                    PageOptions.ToggleRegistry(pbtCryptBuffer, index) ^
                    PageOptions.ToggleRegistry(input, index + 8));

                PageOptions.ToggleRegistry(ref pbtCryptBuffer, index + 4,
                    PageOptions.ToggleRegistry(pbtCryptBuffer, index + 4) ^
                    PageOptions.ToggleRegistry(input, index + 12));

                PageOptions.ToggleRegistry(ref pbtCryptBuffer, index + 8,
                    PageOptions.ToggleRegistry(pbtCryptBuffer, index + 8) ^
                    PageOptions.ToggleRegistry(input, index + 16));

                PageOptions.ToggleRegistry(ref pbtCryptBuffer, index + 12,
                    PageOptions.ToggleRegistry(pbtCryptBuffer, index + 12) ^
                    PageOptions.ToggleRegistry(input, index + 20));

                index += 16;
            }
            // Bytes 52 to 63 are padding and must all equal 12.
            for (x = 52; x < 64; x++)
            {
                if (pbtCryptBuffer[x] != 12)
                {
                    break;
                }
            }
            if (x < 64)
            {
                return false;
            }
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            byte[] dataSha1 = new byte[32];

            Buffer.BlockCopy(pbtCryptBuffer, 0, dataSha1, 0, 32);
            byte[] hash = sha1.ComputeHash(dataSha1);
            // The SHA-1 of bytes 0 to 31 is 20 bytes. It is compared as five 4-byte words against
            // buffer bytes 32 to 51, ending exactly where the padding starts.
            for (x = 0; x < 5; x++)
            {
                if (PageOptions.ToggleRegistry(hash, x * 4) !=
                    PageOptions.ToggleRegistry(pbtCryptBuffer, 32 + (x * 4)))
                {
                    break;
                }
            }
            if (x < 5)
            {
                return false;
            }
            return true;
        }
    }
}
