/*
 * Reads a small table at the current stream position: one leading ushort, then a count and that
 * many ushort values. MethodLoader calls it after seeking to a record's offset, and the values end
 * up in FindToolbox.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
    internal class DockingPaneLoader : OtfTable
    {
        private ushort uriCollection;
        private ushort handler;
        private ushort[] lookupList;

        internal DockingPaneLoader()
        {
        }

        internal ushort CloseSelection
        {
            get { return uriCollection; }
            set { uriCollection = value; }
        }

        internal ushort ToggleView
        {
            get { return handler; }
            set { handler = value; }
        }

        internal ushort[] FindToolbox
        {
            get { return lookupList; }
            set { lookupList = value; }
        }

        internal static DockingPaneLoader BatchBuildNode(Stream handler, int syncObjectLength)
        {
            var num = handler.Position;
            var script = new DockingPaneLoader();
            // A positive length keeps the table within the stream; the 0 passed by MethodLoader
            // skips this check.
            if (syncObjectLength > 0)
                script.IsValid = num + (long) syncObjectLength <= handler.Length;

            script.uriCollection = OtfTable.Attach(handler, ref script.isValid);
            script.handler = OtfTable.Attach(handler, ref script.isValid);
            // A count of 0 gives an empty array, which is not an error.
            script.lookupList = new ushort[script.handler];
            OtfTable.CloneContext(handler, script.lookupList, ref script.isValid);
            return script;
        }
    }
}
