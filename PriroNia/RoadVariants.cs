/*
 * Lists of the values available for each road parameter, deserialized from JSON; width, height,
 * weight, priority and cargo are unsigned integer lists, while permit options are strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PriroNia
{
    public class RoadVariants
    {
        [JsonProperty("width")]
        public List<uint> AvailableWidth;

        [JsonProperty("height")]
        public List<uint> AvailableHeight;

        [JsonProperty("weight")]
        public List<uint> AvailableWeight;

        [JsonProperty("priority")]
        public List<uint> AvailablePriority;

        [JsonProperty("cargo")]
        public List<uint> AvailableCargo;

        [JsonProperty("permit")]
        public List<string> AvailablePermit;
    }
}
