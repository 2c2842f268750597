using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace merged
{
    /// <summary>
    /// Written from its one caller, IconSettings: looks up, for an opened backup (AddinQueue), the
    /// further rows its details page shows (IconSettings hands them to GenerateComponent). The
    /// service that answered it is not in this repository, so it finds no rows.
    /// </summary>
    static class ComponentManager
    {
        public static Task<IEnumerable<KeyValuePair<string, object>>> QuoteBookmark(AddinQueue request)
        {
            return Task.FromResult(Enumerable.Empty<KeyValuePair<string, object>>());
        }

        /// <summary>What is asked about: the opened backup.</summary>
        public sealed class AddinQueue
        {
            public readonly EditorType backup;

            public AddinQueue(EditorType backup)
            {
                this.backup = backup;
            }
        }
    }
}
