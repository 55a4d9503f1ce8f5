/*
 * JSON request envelope that pairs a session number and access key with the route data to send.
 */
using Newtonsoft.Json;

namespace PriroNia
{
    public class RouteRequest
    {
        [JsonProperty("sessionId")]
        public uint SessionId;

        [JsonProperty("accessKey")]
        public string AccessKey;

        [JsonProperty("routeData")]
        public RouteRequestData RouteData = new RouteRequestData();
    }
}
