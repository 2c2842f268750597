/*
 * Pairs a JSON identifier string with a revision list of ActionTable entries; VectorDesigner holds
 * it under hardware.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Weldebex.Entity.Shopify.Types
{
    public sealed class QueueSet
    {
        [JsonProperty("identifier")]
        public string Identifier { get; set; }

        [JsonProperty("revision")]
        public IEnumerable<ActionTable> Revision { get; set; }
    }
}
