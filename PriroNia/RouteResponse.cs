/*
 * Route reply deserialized from JSON: total time and length, plus the ordered route points, each
 * with a name, coordinates, speed, original index, and the length and time to the next point.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PriroNia
{
    public class RouteResponse
    {
        [JsonProperty("totalTime")]
        public uint TotalTime;

        [JsonProperty("totalLength")]
        public uint TotalLength;

        [JsonProperty("points")]
        public List<RouteResponsePoint> Points;
    }

    /// <summary>
    /// One point of the returned route.
    /// </summary>
    public class RouteResponsePoint
    {
        [JsonProperty("name")]
        public string Name;
    
        [JsonProperty("lat")]
        public double Lat;

        [JsonProperty("lon")]
        public double Lon;

        [JsonProperty("speed")]
        public uint Speed;

        [JsonProperty("originalIndex")]
        public int OriginalIndex;

        [JsonProperty("lengthToNextPoint")]
        public uint LengthToNextPoint;

        [JsonProperty("timeToNextPoint")]
        public uint TimeToNextPoint;
    }
}
