/*
 * Holds the header shared by lookup tables and reads it from a stream in a fixed order: lookup
 * type, flag bits, subtable count, subtable offsets and an optional trailing value.
 * ContextAttribute derives from this class and uses the offsets to reach each subtable.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
    internal class AddinSerializer : OtfTable
    {
        protected ushort parentUrl;
        protected MenuItemSite syncObject;
        protected ushort lineHandle;
        protected ushort[] wrapperDisposed;
        protected ushort managerAvailable;

        internal AddinSerializer()
        {
        }

        internal ushort RemoveDomain
        {
            get { return parentUrl; }
            set { parentUrl = value; }
        }

        internal MenuItemSite IncreaseStream
        {
            get { return syncObject; }
            set { syncObject = value; }
        }

        internal ushort RegisterNetwork
        {
            get { return lineHandle; }
            set { lineHandle = value; }
        }

        internal ushort[] ReplaceAssistant
        {
            get { return wrapperDisposed; }
            set { wrapperDisposed = value; }
        }

        internal ushort OrderToolbar
        {
            get { return managerAvailable; }
            set { managerAvailable = value; }
        }

        /// <summary>
        /// Fields are read in file order, so these calls cannot be reordered. The offsets array is
        /// sized from the count just read, so a count of 0 gives an empty array and no subtables.
        /// Each read passes handler.isValid by reference to the OtfTable helpers.
        /// </summary>
        internal static void OpenCondition(AddinSerializer handler, Stream syncObjectLength)
        {
            handler.parentUrl = OtfTable.Attach(syncObjectLength, ref handler.isValid);
            handler.syncObject = (MenuItemSite) OtfTable.Attach(syncObjectLength, ref handler.isValid);
            handler.lineHandle = OtfTable.Attach(syncObjectLength, ref handler.isValid);
            handler.wrapperDisposed = new ushort[handler.lineHandle];
            OtfTable.CloneContext(syncObjectLength, handler.wrapperDisposed, ref handler.isValid);

            // The extra value is present only when the containerAvailable bit is set in the flags;
            // otherwise managerAvailable keeps its default of 0.
            if ((handler.IncreaseStream & MenuItemSite.containerAvailable) ==
                MenuItemSite.containerAvailable)
                handler.managerAvailable = OtfTable.Attach(syncObjectLength, ref handler.isValid);
        }
    }
}
