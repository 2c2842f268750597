using Newtonsoft.Json;

namespace Weldebex.Entity.Shopify.Types
{
    /// <summary>
    /// One marketing image of a device; VectorDesigner.UncheckQueue reads its URL.
    /// </summary>
    public sealed class DriveAttribute
    {
        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
