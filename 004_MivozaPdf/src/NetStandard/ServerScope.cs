// A hash function of the standard security handler (R6's strong hash picks one of three by index).
// Missing from the tree; written from its callers, the work handed on to System.Security.Cryptography.
namespace Mivoza.Pdf.NetStandard
{
    internal abstract class ServerScope
    {
        internal abstract byte[] QuoteNode(byte[] data, int offset, int count);

        internal byte[] QuoteNode(byte[] data)
        {
            return this.QuoteNode(data, 0, data.Length);
        }
    }
}
