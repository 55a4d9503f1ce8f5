/*
 * JSON reply to an address search: a first coordinate pair and the list of matched addresses.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PriroNia
{
    public class AddressResponse
    {
        [JsonProperty("firstLat")]
        public double FirstLat;

        [JsonProperty("firstLon")]
        public double FirstLon;

        [JsonProperty("foundAddresses")]
        public List<FoundAddress> FoundAddresses;
    }
}
