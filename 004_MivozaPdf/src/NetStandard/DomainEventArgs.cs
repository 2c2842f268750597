/*
 * Holds three string constants, one private and two internal, and an empty constructor.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class DomainEventArgs
    {
        private const string shortVersion = "9.2.0";
        internal const string nextLine = "9.2.0.1";
        internal const string userDataSet = "9.2.0";

        public DomainEventArgs()
        {
        }
    }
}
