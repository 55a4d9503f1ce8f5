/*
 * One matched city from a city search reply; fields have no defaults, so keys missing from the
 * JSON stay null.
 */
using Newtonsoft.Json;

namespace PriroNia
{
    public class FoundCity
    {
        [JsonProperty("city")]
        public string City;

        [JsonProperty("region")]
        public string Region;

        [JsonProperty("ao")]
        public string Ao;

        [JsonProperty("province")]
        public string Province;

        [JsonProperty("country")]
        public string Country;
    }
}
