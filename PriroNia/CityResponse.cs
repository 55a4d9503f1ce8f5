/*
 * JSON reply to a city search: a first coordinate pair and the list of matched cities.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PriroNia
{
    public class CityResponse
    {
        [JsonProperty("firstLat")]
        public double FirstLat;

        [JsonProperty("firstLon")]
        public double FirstLon;

        [JsonProperty("foundCities")]
        public List<FoundCity> FoundCities;
    }
}
