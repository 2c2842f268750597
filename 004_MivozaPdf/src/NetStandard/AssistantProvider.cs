// AES in CBC mode, one 16-byte block a call, with no padding (R6's strong hash). Missing from the
// tree; written from its caller on System.Security.Cryptography.
using System.Security.Cryptography;

namespace Mivoza.Pdf.NetStandard
{
    internal class AssistantProvider
    {
        private ICryptoTransform transform;

        /// <summary>
        /// Sets the direction, the initialization vector and the key.
        /// </summary>
        internal void DisposePane(bool encrypt, byte[] iv, byte[] key)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.None;
            this.transform = encrypt ? aes.CreateEncryptor(key, iv) : aes.CreateDecryptor(key, iv);
        }

        internal void SplitPackage(byte[] input, int inputOffset, byte[] output, int outputOffset)
        {
            this.transform.TransformBlock(input, inputOffset, 16, output, outputOffset);
        }
    }
}
