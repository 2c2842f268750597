// One BER/DER value found by the signature decoder (AssistantEventArgs). Missing from the tree;
// written from its callers.
namespace Mivoza.Pdf.NetStandard
{
    internal class ActionResolver
    {
        internal ActionResolver(byte[] encoded, int depth, bool expanded)
        {
            Encoded = encoded;
            Depth = depth;
            Expanded = expanded;
        }

        /// <summary>
        /// The value's bytes, identifier and length included.
        /// </summary>
        internal byte[] Encoded { get; }

        internal int Depth { get; }

        /// <summary>
        /// True when the elements of this constructed value follow it as tokens.
        /// </summary>
        internal bool Expanded { get; }
    }
}
