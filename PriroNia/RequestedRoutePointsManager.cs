/*
 * Keeps the ordered route points placed on the map, adding each point's pushpin to the map's
 * children and removing them all on Clear. Labels mark the first point as start and the newest as
 * finish, and renumber the ones in between; FillPoints appends the locations in order.
 */
using System.Collections.Generic;
using System.Linq;
using MapControl;

namespace PriroNia
{
    public class RequestedRoutePointsManager
    {
        MapControl.Map _mapControl;
        public RequestedRoutePointsManager(MapControl.Map mapControl)
        {
            _mapControl = mapControl;
        }

        public void Clear()
        {
            foreach (var requestedRoutePoint in _requestedRoutePoints)
            {
                _mapControl.Children.Remove(requestedRoutePoint.Pushpin);
            }
            _requestedRoutePoints.Clear();
        }
        List<RequestedRoutePoint> _requestedRoutePoints = new List<RequestedRoutePoint>();
        public void AddPoint(Location location)
        {
            var point = new RequestedRoutePoint() { Location = location };
            MapPanel.SetLocation(point.Pushpin, location);
            if (_requestedRoutePoints.Count == 0)
            {
                point.Pushpin.Content = "Старт";
            }
            else
            {
                point.Pushpin.Content = "Финиш";
                // When a third or later point arrives, the previous finish becomes an intermediate
                // point numbered by its position: with two points already present, the second gets
                // 1.
                if (_requestedRoutePoints.Count > 1)
                {
                    _requestedRoutePoints.Last().Pushpin.Content = (_requestedRoutePoints.Count - 1).ToString();
                }
            }
            _requestedRoutePoints.Add(point);
            _mapControl.Children.Add(point.Pushpin);
        }

        public void FillPoints(List<GeoPoint> points)
        {
            points.AddRange(_requestedRoutePoints.Select(requestedRoutePoint => requestedRoutePoint.GetLocationAsGeoPoint()));
        }

        public bool HasDataToRequest()
        {
            // A route needs at least start and finish.
            return (_requestedRoutePoints.Count > 1);
        }
    }
}
