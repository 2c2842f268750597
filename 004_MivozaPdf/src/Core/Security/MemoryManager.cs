// SHA-256 for the standard security handler (R5/R6 password checks). Missing from the tree; written
// from its callers on System.Security.Cryptography. It stands in this namespace, not NetStandard,
// because NetStandard/FileTree.cs and VectorList.cs call an unrelated class of the same name.
using System;
using System.Security.Cryptography;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Security
{
    internal class MemoryManager : ServerScope
    {
        internal override byte[] QuoteNode(byte[] data, int offset, int count)
        {
            return SHA256.HashData(new ReadOnlySpan<byte>(data, offset, count));
        }
    }
}
