/*
 * Scans two font folders once, sorts the fonts it finds by family and by a prefix on each font's
 * second name segment, and caches the result as an array of per-family entries. PublishResource
 * reads each font descriptor's name through CTFontManager. OptionsCollection matches the first
 * segment of that name against a fixed list of family names. The file path is then recorded in one
 * of three dictionaries. One WindowProvider is built per listed family that has a base file, with
 * missing style or variant paths falling back to the base path.
 */
using Foundation;
using CoreText;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using AppKit;

namespace merged
{
    public sealed class ActivityInvoker
    {
        public static TextFileEventArgs[] PublishResource()
        {
            // Any non-null cache ends the call here, including an empty array from a scan that
            // found nothing, so fonts added to the folders later are not picked up.
            if (urlInitialized != null)
                return urlInitialized;
            string fontName = NSFont.SystemFontOfSize(12).FontName;
            string[] familyNames = {
                MemoryDesigner.PublishResource(134192),
                MemoryDesigner.PublishResource(134211),
                MemoryDesigner.PublishResource(134236),
                MemoryDesigner.PublishResource(134257),
                MemoryDesigner.PublishResource(134278),
                MemoryDesigner.PublishResource(134299),
                MemoryDesigner.PublishResource(134314),
                MemoryDesigner.PublishResource(134327),
                MemoryDesigner.PublishResource(134344),
                MemoryDesigner.PublishResource(134367),
                MemoryDesigner.PublishResource(134400),
                MemoryDesigner.PublishResource(134421),
                MemoryDesigner.PublishResource(134442),
                MemoryDesigner.PublishResource(134453)
            };
            List<string> fontFolders = new List<string>();
            fontFolders.Add(MemoryDesigner.PublishResource(134478));
            fontFolders.Add(MemoryDesigner.PublishResource(134521));
            Dictionary<string, string> baseFonts = new Dictionary<string, string>();
            Dictionary<string, string> styleFonts = new Dictionary<string, string>();
            Dictionary<string, string> variantFonts = new Dictionary<string, string>();
            // Folders that do not exist are filtered out rather than passed to EnumerateFiles;
            // files arrive in the order the file system lists them.
            foreach (string path in fontFolders.Where(Directory.Exists).SelectMany(Directory.EnumerateFiles))
            {
                if (path.EndsWith(MemoryDesigner.PublishResource(134550)))
                    continue;
                foreach (CTFontDescriptor descriptor in CTFontManager.GetFonts(new NSUrl(path, false)))
                {
                    OptionsCollection nameParts = new OptionsCollection();
                    nameParts.urlInitialized = descriptor.GetAttributes().Name.Split('-');
                    // Split always yields at least one part; a name without a hyphen gets a fixed
                    // fallback segment, which the checks below route to baseFonts.
                    string family = nameParts.urlInitialized.Length == 1 ? MemoryDesigner.PublishResource(134561) : nameParts.urlInitialized[1];
                    Dictionary<string, string> target = null;
                    // Overwrite is off only for the first prefix, so those entries keep the first
                    // path seen; every other match replaces the stored path, and the last file
                    // listed wins.
                    bool overwrite = !family.StartsWith(MemoryDesigner.PublishResource(134576));
                    // These checks run in sequence without else, so when several prefixes match,
                    // the last matching one chooses the dictionary.
                    if (family.StartsWith(MemoryDesigner.PublishResource(134576)))
                    {
                        target = baseFonts;
                    }
                    if (family.StartsWith(MemoryDesigner.PublishResource(134561)))
                    {
                        target = baseFonts;
                    }
                    if (family.StartsWith(MemoryDesigner.PublishResource(134589)))
                    {
                        target = variantFonts;
                    }
                    if (family.StartsWith(MemoryDesigner.PublishResource(134602)))
                    {
                        target = styleFonts;
                    }
                    if ((object)target == null)
                        continue;
                    // Takes the first listed family whose name starts the descriptor's first
                    // segment; list order decides when one family name is a prefix of another.
                    string idHandle = familyNames.FirstOrDefault(nameParts.PublishResource);
                    if (idHandle == null)
                        continue;
                    if (!target.ContainsKey(idHandle) | overwrite)
                    {
                        target[idHandle] = path;
                    }
                }
            }
            List<TextFileEventArgs> result = new List<TextFileEventArgs>();
            foreach (string name in familyNames)
            {
                // Families without a base path are skipped and output keeps the familyNames order;
                // a family with only a base path gets that same path for all three streams.
                if (baseFonts.ContainsKey(name))
                    result.Add(new WindowProvider(baseFonts[name], styleFonts.ContainsKey(name) ? styleFonts[name] : baseFonts[name],variantFonts.ContainsKey(name) ? variantFonts[name] : baseFonts[name],name));
            }
            return urlInitialized = result.ToArray();
        }

        private static TextFileEventArgs[] urlInitialized;

        /// <summary>
        /// Holds three file paths for one family and opens them on demand.
        /// </summary>
        private sealed class WindowProvider : TextFileEventArgs
        {
            public WindowProvider(string familyUrl, string styleUrl, string variantUrl, string familyName)
            {
                this.idHandle = familyName;
                this.urlInitialized = familyUrl;
                this.userDataHandle = styleUrl;
                this.childOutput = variantUrl;
            }

            public Stream DeleteBitmap
            {
                // Each get opens a new read-only stream that the caller must dispose.
                get { return File.OpenRead(urlInitialized); }
            }

            public Stream AddDomain
            {
                get { return File.OpenRead(userDataHandle); }
            }

            public Stream UncheckEditor
            {
                get { return File.OpenRead(childOutput); }
            }

            public override string ToString()
            {
                return idHandle;
            }

            private string urlInitialized;
            private string userDataHandle;
            private string childOutput;
            private readonly string idHandle;
        }

        private sealed class OptionsCollection
        {
            public string[] urlInitialized;
            /// <summary>
            /// Serves as the FirstOrDefault predicate; index 0 always exists because Split never
            /// returns an empty array.
            /// </summary>
            internal bool PublishResource(string prefix)
            {
                return urlInitialized[0].StartsWith(prefix);
            }
        }
    }
}
