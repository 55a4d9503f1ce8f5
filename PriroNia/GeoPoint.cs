/*
 * Latitude/longitude pair serialized with the short JSON keys lat and lon.
 */
using Newtonsoft.Json;

namespace PriroNia
{
    public class GeoPoint
    {
        [JsonProperty("lat")]
        public double Latitude;

        [JsonProperty("lon")]
        public double Longtitude;
    }
}
