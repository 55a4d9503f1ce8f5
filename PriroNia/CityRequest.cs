/*
 * JSON request envelope that pairs a session number and access key with the city search fields to
 * send.
 */
using Newtonsoft.Json;

namespace PriroNia
{
    public class CityRequest
    {
        [JsonProperty("sessionId")]
        public uint SessionId;

        [JsonProperty("accessKey")]
        public string AccessKey;

        [JsonProperty("cityData")]
        public CityRequestData CityData = new CityRequestData();
    }
}
