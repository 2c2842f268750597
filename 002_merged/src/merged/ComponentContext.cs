using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace merged
{
    /// <summary>
    /// Describes one stored backup file; content is fetched on demand through variableHandle.
    /// </summary>
    sealed class ComponentContext : DockingPaneHelper, BitmapManager
    {
        public readonly EditorLoader variableHandle;
        string bsi;
        ulong bsj;
        int bsk;
        DateTime bsl;
        string uriList;
        string versionInstance;
        string fontAvailable;
        string idAvailable;
        StubList bsm;

        public ComponentContext(EditorLoader a, StubList b)
        {
            variableHandle = a;
            Attributes = b;
        }

        public string ManifestHash
        {
            get => bsi;
            set => bsi = value;
        }

        public ulong Size
        {
            get => bsj;
            set => bsj = value;
        }

        public int Mode
        {
            get => bsk;
            set => bsk = value;
        }

        public DateTime lastModified
        {
            get => bsl;
            set => bsl = value;
        }

        public string name
        {
            get => uriList;
            set => uriList = value;
        }

        public string itemPath
        {
            get => versionInstance;
            set => versionInstance = value;
        }

        public string domain
        {
            get => fontAvailable;
            set => fontAvailable = value;
        }

        public string PathOnDisk
        {
            get => idAvailable;
            set => idAvailable = value;
        }

        public StubList Attributes
        {
            get => bsm;
            set => bsm = value;
        }

        /// <summary>
        /// Each call asks variableHandle for a new stream; the caller owns and must dispose it.
        /// </summary>
        public async Task<Stream> FormatAction(CancellationToken a)
        {
            ComponentContext dd = this;
            Stream i = await dd.variableHandle.FormatMenuItem(a).ConfigureAwait(continueOnCapturedContext: false);
            return i;
        }

        /// <summary>
        /// FileMode.Create overwrites any existing file at the path. Only the target file is closed
        /// here; the source stream is left open. A cancel or failure partway leaves a partial file
        /// behind.
        /// </summary>
        public async Task IncreaseServer(string a, CancellationToken b)
        {
            ComponentContext dd = this;
            Stream d = await dd.FormatAction(b).ConfigureAwait(false);
            using (System.IO.FileStream i = File.Open(a, FileMode.Create))
            {
                // 81920 bytes is the default CopyToAsync buffer size; the token can stop the copy
                // between reads.
                await d.CopyToAsync(i, 81920, b).ConfigureAwait(false);
            }
        }
    }
}
