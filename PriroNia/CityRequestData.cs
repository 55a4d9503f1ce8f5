/*
 * City search criteria serialized as JSON: a center latitude/longitude pair plus place text
 * fields, all starting as empty strings so unset ones serialize as "" rather than null.
 */
using Newtonsoft.Json;

namespace PriroNia
{
    public class CityRequestData
    {
        [JsonProperty("centerLat")]
        public double CenterLat;

        [JsonProperty("centerLon")]
        public double CenterLon;

        [JsonProperty("city")]
        public string City = "";

        [JsonProperty("region")]
        public string Region = "";

        [JsonProperty("ao")]
        public string Ao = "";

        [JsonProperty("province")]
        public string Province = "";

        [JsonProperty("country")]
        public string Country = "";
    }
}
