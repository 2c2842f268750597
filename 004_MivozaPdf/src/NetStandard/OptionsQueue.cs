/*
 * Hashes a string with 32-bit FNV-1a over its UTF-16 code units; null yields 0, and an empty
 * string yields 2166136261.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal sealed class OptionsQueue
    {
        internal static uint SaveActivity(string handler)
        {
            uint p = 0;

            if (handler != null)
            {
                p = 2166136261;

                for (int i = 0; i < handler.Length; i++)
                {
                    p = ((uint)handler[i] ^ p) * 16777619;
                }
            }

            return p;
        }
    }
}
