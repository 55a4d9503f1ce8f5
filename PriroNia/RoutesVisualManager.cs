/*
 * Groups map visuals by route id: RoutesVisualManager creates a RouteVisualInfo the first time a
 * segment or stop arrives for an id, and each RouteVisualInfo owns the segment and stop visuals it
 * builds on the shared map control. Stops at matching coordinates are merged by appending text to
 * the existing tooltip. Clear walks every route, taking its visuals off the map and emptying its
 * lists.
 */
using System.Collections.Generic;
using System.Linq;
using MapControl;

namespace PriroNia
{
	public class RoutesVisualManager
	{
		readonly Map _mapControl;
		/// <summary>
		/// Keyed by caller-supplied route id; entries are created on demand, and Clear leaves them
		/// in place with empty lists, so later adds reuse them.
		/// </summary>
		readonly Dictionary<int, RouteVisualInfo> _allRoutes = new Dictionary<int, RouteVisualInfo> ();

		public RoutesVisualManager (Map mapControl)
		{
			_mapControl = mapControl;
		}

		public void AddSegment (int routeId, IEnumerable<Location> points, string text)
		{
			if (!_allRoutes.ContainsKey (routeId))
			{
				_allRoutes.Add (routeId, new RouteVisualInfo (_mapControl));
			}

			RouteVisualInfo routeInfo = _allRoutes [routeId];
			routeInfo.AddSegment (points, text);
		}

		public void AddStop (int routeId, Location point, string text, string shortText)
		{
			if (!_allRoutes.ContainsKey (routeId))
			{
				_allRoutes.Add (routeId, new RouteVisualInfo (_mapControl));
			}

			RouteVisualInfo routeInfo = _allRoutes [routeId];
			routeInfo.AddStop (point, text, shortText);
		}

		public void Clear ()
		{
			foreach (var keyValuePair in _allRoutes)
			{
				keyValuePair.Value.Clear ();
			}
		}
	}

	public class RouteVisualInfo
	{
		public int Id;
		readonly Map _mapControl;
		readonly List<RouteSegmentVisualInfo> _segments;
		readonly List<RouteStopVisualInfo> _stops;
		
		public RouteVisualInfo (Map mapControl)
		{
			_mapControl = mapControl;
			_segments = new List<RouteSegmentVisualInfo> ();
			_stops = new List<RouteStopVisualInfo> ();
		}

		public void AddSegment (IEnumerable<Location> points, string text)
		{
			_segments.Add (new RouteSegmentVisualInfo (_mapControl, points, text));
		}

		public void AddStop (Location point, string text, string shortText)
		{
			// Coordinates must match within Single.Epsilon. A match gets no second circle; only
			// shortText is appended below a dashed separator, while text is used only for the
			// stop's first appearance.
			var stopExisted = _stops.Where (stop => stop.IsSamePoint (point)).FirstOrDefault ();
			if (stopExisted != null)
			{
				stopExisted.AddTooltipText (shortText);
				return;
			}
			
			_stops.Add (new RouteStopVisualInfo (_mapControl, point, text));
		}

		public void Clear()
		{
			foreach (var segment in _segments)
			{
				segment.Clear ();
			}
			foreach (var stop in _stops)
			{
				stop.Clear ();
			}

			_segments.Clear ();
			_stops.Clear ();
		}
	}
}
