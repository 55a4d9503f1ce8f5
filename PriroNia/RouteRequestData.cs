/*
 * Route request body: parameters, restriction points and route points, all created empty so
 * callers can fill them in without null checks.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PriroNia
{
    public class RouteRequestData
    {
        [JsonProperty("parameters")]
        public RouteRequestParameters Parameters = new RouteRequestParameters();

        [JsonProperty("restrictPoints")]
        public List<GeoPoint> RestrictionPoints = new List<GeoPoint>();

        [JsonProperty("points")]
        public List<GeoPoint> Points = new List<GeoPoint>();
    }
}
