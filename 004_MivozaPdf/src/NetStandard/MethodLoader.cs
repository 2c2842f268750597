/*
 * Reads one record made of a value cast to BuilderOptions and an offset. The offset is followed to
 * a DockingPaneLoader only for the record kind this code accepts. The result is null for every
 * other record, and FunctionTable drops those.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
    internal class MethodLoader : OtfTable
    {
        private BuilderOptions windowID;
        private ushort uriCollection;
        private DockingPaneLoader firstName;

        internal MethodLoader()
        {
        }

        internal BuilderOptions DisconnectFile
        {
            get { return windowID; }
            set { windowID = value; }
        }

        internal ushort HideStub
        {
            get { return uriCollection; }
            set { uriCollection = value; }
        }

        internal DockingPaneLoader SelectDrive
        {
            get { return firstName; }
            set { firstName = value; }
        }

        /// <summary>
        /// firstName is the position the offset is measured from; uriCollection decides whether
        /// accepted records are followed at all.
        /// </summary>
        internal static MethodLoader BatchBuildNode(Stream handler, int syncObjectLength, long firstName,
            CommandSettings uriCollection)
        {
            var num1 = handler.Position;
            var scriptRecord = new MethodLoader();
            if (syncObjectLength > 0)
                scriptRecord.IsValid = num1 + (long) syncObjectLength <= handler.Length;

            scriptRecord.windowID = (BuilderOptions) OtfTable.JoinDomain(handler, ref scriptRecord.isValid);
            scriptRecord.uriCollection = OtfTable.Attach(handler, ref scriptRecord.isValid);

            // A record is kept only if it is BuilderOptions.windowSet and uriCollection.SplitMenu
            // is true; both other paths return null.
            if (scriptRecord.windowID == BuilderOptions.windowSet)
            {
                if (uriCollection.SplitMenu)
                {
                    // The position after the record is saved and restored around the jump, so the
                    // caller can read the next record in sequence. The null paths never jump, so
                    // they leave the stream just past the record.
                    var num2 = handler.Position;
                    var num3 = handler.Seek(firstName + (long) scriptRecord.uriCollection, SeekOrigin.Begin);
                    scriptRecord.firstName = DockingPaneLoader.BatchBuildNode(handler, 0);
                    handler.Position = num2;
                }
                else
                {
                    scriptRecord = null;
                }
            }
            else
            {
                scriptRecord = null;
            }

            return scriptRecord;
        }

        /// <summary>
        /// Returns the enum name of the record kind.
        /// </summary>
        public virtual string IncreaseControl()
        {
            return windowID.ToString();
        }
    }
}
