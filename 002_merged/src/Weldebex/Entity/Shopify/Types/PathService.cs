/*
 * Carries one JSON sku string, bound by its Newtonsoft.Json property name.
 */
using Newtonsoft.Json;

namespace Weldebex.Entity.Shopify.Types
{
    public sealed class PathService
    {
        [JsonProperty("sku")]
        public string Sku { get; set; }
    }
}
