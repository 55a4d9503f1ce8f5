/*
 * Keeps one route visual per route id, creating it on the first AddSegment or AddStop for that id
 * and forwarding each call to it.
 */
using System.Collections.Generic;
using MapControl;

namespace DrameRen {
    public class RoutesVisualManager {
        readonly Map _mapControl;

        readonly Dictionary<int, RouteVisualInfo> _allRoutes = new Dictionary<int, RouteVisualInfo>();

        public RoutesVisualManager(Map mapControl) {
            _mapControl = mapControl;
        }

        public void AddSegment(int routeId, IEnumerable<Location> points, string text) {
            // Either call may come first for an id, and both create the route when it is missing.
            if (!_allRoutes.ContainsKey(routeId)) {
                _allRoutes.Add(routeId, new RouteVisualInfo(_mapControl));
            }
            var route = _allRoutes[routeId];
            route.AddSegment(points, text);
        }

        public void AddStop(int routeId, Location point, string text, string shortText) {
            if (!_allRoutes.ContainsKey(routeId)) {
                _allRoutes.Add(routeId, new RouteVisualInfo(_mapControl));
            }
            var route = _allRoutes[routeId];
            route.AddStop(point, text, shortText);
        }

        /// <summary>
        /// Every route's visuals are removed from the map, but the dictionary keeps its entries, so
        /// later additions for the same id reuse the emptied route.
        /// </summary>
        public void Clear() {
            foreach (var item in _allRoutes) {
                item.Value.Clear();
            }
        }
    }
}
