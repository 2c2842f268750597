// The hash functions of the standard security handler (SHA-256/384/512 for the revision 6 keys).
// Missing from the tree; written from its callers, on .NET's System.Security.Cryptography.
using System.Security.Cryptography;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// A hash function: the digest of a whole array or of a part of one.
	/// </summary>
	internal abstract class ServerScope
	{
		protected abstract HashAlgorithm CreateAlgorithm();

		internal byte[] QuoteNode(byte[] data)
		{
			return QuoteNode(data, 0, data.Length);
		}

		internal byte[] QuoteNode(byte[] data, int offset, int count)
		{
			using (HashAlgorithm algorithm = CreateAlgorithm())
			{
				return algorithm.ComputeHash(data, offset, count);
			}
		}
	}
}
