/*
 * Names the lookup type values 1 to 8 as constants. These are the type numbers that
 * ContextAttribute switches on and labels in IncreaseControl.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class OutlineTable
    {
        internal const ushort handler = 1;
        internal const ushort syncObjectLength = 2;
        internal const ushort firstName = 3;
        internal const ushort uriCollection = 4;
        internal const ushort containerAvailable = 5;
        internal const ushort nextAddress = 6;
        internal const ushort uri = 7;
        internal const ushort lastName = 8;

        public OutlineTable()
        {
        }
    }
}
