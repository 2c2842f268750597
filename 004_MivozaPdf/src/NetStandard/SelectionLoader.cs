/*
 * Base encoder whose SaveReference returns null for any input unless overridden, as in
 * NetworkLoader.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class SelectionLoader
    {
        internal SelectionLoader()
        {
        }

        internal virtual byte[] SaveReference(byte[] value)
        {
            return null;
        }
    }
}
