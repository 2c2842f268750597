// SHA-256 for the standard security handler. Missing from the tree; written from its callers, on
// .NET's System.Security.Cryptography.
using System.Security.Cryptography;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// The SHA-256 hash function.
	/// </summary>
	internal class MemoryManager : ServerScope
	{
		protected override HashAlgorithm CreateAlgorithm()
		{
			return SHA256.Create();
		}
	}
}
