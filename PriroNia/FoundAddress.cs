/*
 * One matched address from an address search reply; it has the same text fields as the request
 * data but no defaults, so any key missing from the JSON stays null.
 */
using Newtonsoft.Json;

namespace PriroNia
{
    public class FoundAddress
    {
        [JsonProperty("streetName")]
        public string StreetName;

        [JsonProperty("streetType")]
        public string StreetType;

        [JsonProperty("toponim")]
        public string Toponim;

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

        [JsonProperty("house")]
        public string House;
    }
}
