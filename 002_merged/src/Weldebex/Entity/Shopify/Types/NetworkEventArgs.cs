/*
 * Holds the week, city, company and country strings of a JSON object, bound by Newtonsoft.Json;
 * VectorDesigner carries it under the production key.
 */
using Newtonsoft.Json;

namespace Weldebex.Entity.Shopify.Types
{
    public sealed class NetworkEventArgs
    {
        [JsonProperty("week")]
        public string Week { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("company")]
        public string Company { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }
    }
}
