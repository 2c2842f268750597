// SHA-384 and SHA-512 for the standard security handler. Missing from the tree; written from its
// callers, on .NET's System.Security.Cryptography.
using System.Security.Cryptography;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// The SHA-2 hash function of the given size in bits: 384 or 512.
	/// </summary>
	internal class Menu : ServerScope
	{
		private int bits;

		internal Menu(int bits)
		{
			this.bits = bits;
		}

		protected override HashAlgorithm CreateAlgorithm()
		{
			return bits == 384 ? (HashAlgorithm)SHA384.Create() : SHA512.Create();
		}
	}
}
