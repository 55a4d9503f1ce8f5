/*
 * Groups the segment and stop visuals of one route on a map so they can be cleared together. A
 * stop added at a location that is already drawn is merged into the existing stop's tooltip
 * instead of getting a second circle.
 */
using System.Collections.Generic;
using System.Linq;
using MapControl;

namespace DrameRen {
    public class RouteVisualInfo {
        public int Id;
        readonly Map _mapControl;
        readonly List<RouteSegmentVisualInfo> _segments;
        readonly List<RouteStopVisualInfo> _stops;


        public RouteVisualInfo(Map mapControl) {
            _mapControl = mapControl;
            _segments = new List<RouteSegmentVisualInfo>();
            _stops = new List<RouteStopVisualInfo>();
        }

        public void AddSegment(IEnumerable<Location> points, string text) {
            _segments.Add(new RouteSegmentVisualInfo(_mapControl, points, text));
        }

        public void AddStop(Location point, string text, string shortText) {

            // The loop returns on the first match, so only the earliest stop at that point
            // receives shortText. The full text is used only when a new stop is created.
            foreach (var stop in _stops.Where(stop => stop.IsSamePoint(point))) {
                stop.AddTooltipText(shortText);
                return;
            }
            _stops.Add(new RouteStopVisualInfo(_mapControl, point, text));
        }

        public void Clear() {
            foreach (var segment in _segments) {
                segment.Clear();
            }

            foreach (var stop in _stops) {
                stop.Clear();
            }

            // The lists are emptied after the visuals leave the map, so the same route object can
            // be filled again.
            _segments.Clear();
            _stops.Clear();
        }
    }
}
