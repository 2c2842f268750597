/*
 * Wraps a single url string from JSON; VectorDesigner reads it under warranty.
 */
using Newtonsoft.Json;

namespace Weldebex.Entity.Shopify.Types
{
    public sealed class PaneLayout
    {
        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
