/*
 * Route parameters serialized as JSON: width, height, weight and cargo as unsigned integers, a
 * double for time/distance optimization, switches for point reordering and toll roads, and date,
 * time and permit as strings.
 */
using Newtonsoft.Json;

namespace PriroNia
{
    public class RouteRequestParameters
    {
        [JsonProperty("width")]
        public uint Width;

        [JsonProperty("height")]
        public uint Height;

        [JsonProperty("weight")]
        public uint Weight;

        [JsonProperty("cargo")]
        public uint Cargo;

        [JsonProperty("optimizeTimeDistance")]
        public double OptimizeTimeDistance;

        [JsonProperty("optimizePointOrder")]
        public bool OptimizePointOrder;

        [JsonProperty("date")]
        public string Date;

        [JsonProperty("time")]
        public string Time;

        [JsonProperty("useTollRoads")]
        public bool UseTollRoads;

        [JsonProperty("permit")]
        public string Permit;
    }
}
