/*
 * Maps a JSON object's snake_case keys serial, registration_country, reporting_body, carrier and
 * carrier_country onto string properties through Newtonsoft.Json; VectorDesigner uses it for both
 * mobile and mobile_2.
 */
using Newtonsoft.Json;

namespace Weldebex.Entity.Shopify.Types
{
    public sealed class NetworkDesigner
    {
        [JsonProperty("serial")]
        public string Serial { get; set; }

        [JsonProperty("registration_country")]
        public string RegistrationCountry { get; set; }

        [JsonProperty("reporting_body")]
        public string ReportingBody { get; set; }

        [JsonProperty("carrier")]
        public string Carrier { get; set; }

        [JsonProperty("carrier_country")]
        public string CarrierCountry { get; set; }
    }
}
