/*
 * Feeds bytes from a source stream into a DialogTree built over the stream given to the
 * constructor. Callers push data with BatchBuildConnection and then call SearchBuilder, which
 * finishes the DialogTree and rewinds the constructor's stream to position 0.
 */
using System.IO;
using Mivoza.Pdf.Core.Filters;

namespace Mivoza.Pdf.NetStandard
{
    internal class GroupFactory
    {
        private Stream handler;
        private DialogTree syncObjectLength;
        private byte[] firstName = new byte[0x4000];

        internal GroupFactory(Stream handler)
        {
            this.handler = handler;

            syncObjectLength = new DialogTree(handler,
                DriveEditor.handler,
                PathFactory.firstVersion);
        }

        internal void BatchBuildConnection(Stream handler)
        {

            int bytesRead = handler.Read(firstName, 0, firstName.Length);

            // Chunks of up to 16384 bytes go to the DialogTree until Read returns 0 at the end of
            // the source.
            while (bytesRead > 0)
            {
                int bytesWritten = syncObjectLength.IncreasePath(firstName, 0, bytesRead);

                bytesRead = handler.Read(firstName, 0, firstName.Length);
            }
        }

        internal void SearchBuilder()
        {
            syncObjectLength.ShowReference();

            syncObjectLength.SelectMenuItem();

            handler.Position = 0;
        }
    }
}
