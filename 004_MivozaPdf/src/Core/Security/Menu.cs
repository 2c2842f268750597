// SHA-384 or SHA-512 (by its bit size) for R6's strong hash. Missing from the tree; written from its
// caller (PdfStandardSecurityHandler) on System.Security.Cryptography. It stands in this namespace,
// not NetStandard, because NetStandard/VectorList.cs calls an unrelated class of the same name.
using System;
using System.Security.Cryptography;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Security
{
    internal class Menu : ServerScope
    {
        private int bits;

        internal Menu(int bits)
        {
            this.bits = bits;
        }

        internal override byte[] QuoteNode(byte[] data, int offset, int count)
        {
            var span = new ReadOnlySpan<byte>(data, offset, count);
            return this.bits == 384 ? SHA384.HashData(span) : SHA512.HashData(span);
        }
    }
}
