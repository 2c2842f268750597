/*
 * Groups JSON images, read as DriveAttribute entries, with a list of name strings;
 * VectorDesigner's UncheckQueue reads the first image's Url.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Weldebex.Entity.Shopify.Types
{
    public sealed class ViewCollection
    {
        [JsonProperty("images")]
        public IEnumerable<DriveAttribute> Images { get; set; }

        [JsonProperty("names")]
        public IEnumerable<string> Names { get; set; }
    }
}
