/*
 * Holds one route location with its own pushpin marker, and converts that location to a GeoPoint
 * for requests.
 */
using MapControl;

namespace PriroNia
{
    public class RequestedRoutePoint
    {
        public MapControl.Location Location;
        public GeoPoint GetLocationAsGeoPoint()
        {
            return new GeoPoint()
            {
                Latitude = Location.Latitude,
                Longtitude = Location.Longitude
            };
        }

        public Pushpin Pushpin = new Pushpin();
    }
}
