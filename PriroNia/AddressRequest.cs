/*
 * JSON request envelope that pairs a session number and access key with the address search fields
 * to send.
 */
using Newtonsoft.Json;

namespace PriroNia
{
    public class AddressRequest
    {
        [JsonProperty("sessionId")]
        public uint SessionId;

        [JsonProperty("accessKey")]
        public string AccessKey;

        [JsonProperty("addressData")]
        public AddressRequestData AddressData = new AddressRequestData();
    }
}
