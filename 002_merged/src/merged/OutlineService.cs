using System;
using System.Security.Cryptography;

namespace merged
{
	/// <summary>
	/// Written from its caller (CommandQueue, which keeps a signed-in account's secret on disk):
	/// AES in CBC mode with PKCS7 padding, over a key and an initialisation vector set once.
	/// </summary>
	public sealed class OutlineService
	{
		private byte[] key;
		private byte[] iv;

		/// <summary>
		/// Sets the key (16, 24 or 32 bytes) and the vector, of which the first 16 bytes are used;
		/// false when the key has no AES size.
		/// </summary>
		public bool DisposeOutline(byte[] keyBytes, byte[] ivBytes) {
			if (keyBytes == null || ivBytes == null || ivBytes.Length < 16 || (keyBytes.Length != 16 && keyBytes.Length != 24 && keyBytes.Length != 32)) {
				return false;
			}
			this.key = (byte[])keyBytes.Clone();
			this.iv = new byte[16];
			Array.Copy(ivBytes, this.iv, 16);
			return true;
		}

		/// <summary>
		/// Encrypts plain.
		/// </summary>
		public byte[] AddDomain(byte[] plain) {
			using (Aes aes = this.Create()) {
				return aes.EncryptCbc(plain, this.iv, PaddingMode.PKCS7);
			}
		}

		/// <summary>
		/// Decrypts what AddDomain gave; a wrong key throws CryptographicException.
		/// </summary>
		public byte[] UncheckEditor(byte[] encrypted) {
			using (Aes aes = this.Create()) {
				return aes.DecryptCbc(encrypted, this.iv, PaddingMode.PKCS7);
			}
		}

		private Aes Create() {
			if (this.key == null) {
				throw new InvalidOperationException("OutlineService: no key set.");
			}
			Aes aes = Aes.Create();
			aes.Key = this.key;
			return aes;
		}
	}
}
