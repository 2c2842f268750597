/*
 * Base lookup with no mapping: ExtractSymbol answers -1 and SplitServer answers null unless
 * overridden, as in MethodHelper.
 */
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
    internal class MethodInvoker : OtfTable
    {
        public MethodInvoker()
        {
        }

        internal virtual int ExtractSymbol(int handler)
        {
            return -1;
        }

        internal virtual ushort[] SplitServer(params ushort[] handler)
        {
            return null;
        }
    }
}
