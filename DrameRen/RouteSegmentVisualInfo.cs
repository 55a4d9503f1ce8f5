/*
 * Draws one route segment as an open polyline on a map control, with a hidden pushpin tooltip that
 * appears where the mouse enters the line. The constructor builds the polyline and the pushpin,
 * wires the mouse handlers, and only then puts the polyline on the map through Invalidate.
 * Hovering swaps the stroke to an opaque yellow brush, and leaving restores a half-transparent
 * blue one. After each stroke change the polyline is removed from and re-added to the map's
 * children. Clear takes both elements off the map.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MapControl;

namespace DrameRen {
    public class RouteSegmentVisualInfo {
        readonly Map _mapControl;

        MapPolyline _routePolyline;

        readonly LocationCollection _points;
        Pushpin _tooltipPushpin;
        readonly string _tooltipText;

        readonly Color _ordinaryColor = Colors.Blue;
        readonly Color _highlightedColor = Colors.Yellow;
        const double OrdinaryOpacity = 0.5;
        const double HighlightedOpacity = 1.0;

        public RouteSegmentVisualInfo(Map mapControl, IEnumerable<Location> points, string tooltipText) {
            _mapControl = mapControl;
            // The points are wrapped in a LocationCollection, which the polyline takes as its
            // Locations.
            _points = new LocationCollection(points);
            _tooltipText = tooltipText;

            InitPolyline();
            InitTooltip();
            InitEvents();

            // The polyline reaches the map's children only here, because InitPolyline builds it
            // without adding it.
            Invalidate();
        }


        public void Clear() {
            _mapControl.Children.Remove(_tooltipPushpin);
            _mapControl.Children.Remove(_routePolyline);
        }

        void InitPolyline() {
            _routePolyline = new MapPolyline {
                Locations = _points,
                IsClosed = false,
                StrokeThickness = 5.0
            };
            SetOrdinaryBrush();

        }

        void InitTooltip() {
            _tooltipPushpin = new Pushpin {
                Visibility = Visibility.Hidden
            };
            // A z-index of 2 places the tooltip above the stop circles, which RouteStopVisualInfo
            // puts at 1.
            Panel.SetZIndex(_tooltipPushpin, 2);
            _mapControl.Children.Add(_tooltipPushpin);
        }

        void InitEvents() {
            _routePolyline.MouseEnter += (s, e) => {
                // The mouse position relative to the map is converted to a geographic location, so
                // the tooltip is anchored where the cursor crossed onto the line rather than at a
                // fixed point.
                var point = e.GetPosition(_mapControl);
                var location = _mapControl.ViewportPointToLocation(point);
                ShowTooltip(location);
                SetHighlightBrush();
                Invalidate();
            };

            _routePolyline.MouseLeave += (s, e) => {
                HideTooltip();
                SetOrdinaryBrush();
                Invalidate();
            };
        }

        void Invalidate() {
            // Removing and re-adding makes the polyline the last child of the map after its stroke
            // has changed.
            _mapControl.Children.Remove(_routePolyline);
            _mapControl.Children.Add(_routePolyline);
        }
        void ShowTooltip(Location location) {
            MapPanel.SetLocation(_tooltipPushpin, location);
            _tooltipPushpin.Content = _tooltipText;
            _tooltipPushpin.Visibility = Visibility.Visible;
        }

        void HideTooltip() {
            _tooltipPushpin.Visibility = Visibility.Hidden;
        }

        void SetOrdinaryBrush() {
            SetBrush(_ordinaryColor, OrdinaryOpacity);
        }

        void SetHighlightBrush() {
            SetBrush(_highlightedColor, HighlightedOpacity);
        }

        /// <summary>
        /// A new brush is made on every call, and opacity is set on the brush rather than the
        /// polyline: 0.5 for blue in the ordinary state and 1.0 for yellow when highlighted.
        /// </summary>
        void SetBrush(Color color, double opacity) {
            var newBrush = new SolidColorBrush {
                Color = color,
                Opacity = opacity
            };
            _routePolyline.Stroke = newBrush;
        }


    }
}
