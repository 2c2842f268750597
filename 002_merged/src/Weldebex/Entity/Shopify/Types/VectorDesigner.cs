/*
 * Top-level JSON record that Newtonsoft.Json fills from the production, hardware, mobile,
 * mobile_2, marketing, warranty and specification keys, each bound to its own nested type;
 * UncheckQueue is derived from Marketing rather than mapped to a key.
 */
using System.Linq;
using Newtonsoft.Json;

namespace Weldebex.Entity.Shopify.Types
{
    public sealed class VectorDesigner
    {
        public byte[] RawData;

        /// <summary>
        /// Takes the Url of the first image even when that Url is null, not the first non-null Url;
        /// yields null when Marketing or Images is null or the list is empty.
        /// </summary>
        public string UncheckQueue => Marketing?.Images?.Select(i => i?.Url).FirstOrDefault();

        [JsonProperty("production")]
        public NetworkEventArgs Production { get; set; }

        [JsonProperty("hardware")]
        public QueueSet Hardware { get; set; }

        [JsonProperty("mobile")]
        public NetworkDesigner Mobile { get; set; }

        [JsonProperty("mobile_2")]
        public NetworkDesigner Mobile2 { get; set; }

        [JsonProperty("marketing")]
        public ViewCollection Marketing { get; set; }

        [JsonProperty("warranty")]
        public PaneLayout Warranty { get; set; }

        [JsonProperty("specification")]
        public DeviceSerializer Specification { get; set; }
    }
}
