/*
 * Base encoding with fixed results: AddMethod ignores its input, ExtractDomain returns -1, and the
 * other members return null or 0. ConditionEditor, MenuConverter and PaneSet derive from it and
 * override the members they use.
 */
namespace Mivoza.Pdf.NetStandard
{
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Encodings;

    internal class ToolbarSerializer : PdfEncoding
    {
        internal override void AddMethod(int currentAddress, string nextLine)
        {
        }

        internal override int ExtractDomain(char currentAddress)
        {
            return -1;
        }

        internal override char[] DeployContext(int currentAddress)
        {
            return null;
        }

        internal override byte[] ShowControl(string currentAddress)
        {
            return null;
        }

        internal override int ShowControl(string currentAddress, byte[] nextLine)
        {
            return 0;
        }

        internal override string RemoveAddin(byte[] currentAddress, int nextLine, int userDataSet)
        {
            return null;
        }
    }
}
