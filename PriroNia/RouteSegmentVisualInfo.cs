using System.Collections.Generic;
using System.Windows.Media;
using MapControl;

namespace PriroNia
{
	/// <summary>
	/// Shows one route segment as a map polyline that highlights and shows a tooltip while the
	/// mouse is over it.
	/// </summary>
	public class RouteSegmentVisualInfo
	{
		const double OrdinaryOpacity = 0.5;
		const double HighlightedOpacity = 1.0;

		readonly Map _mapControl;
		readonly Color _ordinaryColor = Colors.Blue;
		readonly Color _highlightedColor = Colors.Yellow;
		MapPolyline _routePolyline;
		readonly LocationCollection _points;
		Pushpin _tooltipPushpin;
		readonly string _tooltipText;


		public RouteSegmentVisualInfo (Map mapControl, IEnumerable<Location> points, string tooltipText)
		{
			_mapControl = mapControl;
			_points = new LocationCollection (points);
			_tooltipText = tooltipText;

			InitPolyline ();
			InitTooltip ();
			InitEvents ();

			// The constructor adds the polyline to the map only here. Without this call the
			// segment is never drawn.
			Invalidate ();
		}

		/// <summary>
		/// Removes both elements from the map. The mouse handlers stay attached to the polyline.
		/// </summary>
		public void Clear()
		{
			_mapControl.Children.Remove (_tooltipPushpin);
			_mapControl.Children.Remove (_routePolyline);
		}
		void InitPolyline()
		{
			_routePolyline = new MapPolyline
			{
				Locations = _points,
				IsClosed = false,
				StrokeThickness = 5
			};

			SetOrdinaryBrush ();
		}

		void InitTooltip()
		{
			_tooltipPushpin = new Pushpin
			{
				Visibility = System.Windows.Visibility.Hidden
			};
			// The tooltip gets z-index 2 so it draws above the polyline, which keeps the default
			// 0.
			System.Windows.Controls.Panel.SetZIndex (_tooltipPushpin, 2);
			_mapControl.Children.Add (_tooltipPushpin);
		}

		void InitEvents()
		{
			_routePolyline.MouseEnter += (s, e) =>
			{
				// The tooltip goes where the cursor entered the line, converted from viewport
				// pixels to a map location.
				var point = e.GetPosition(_mapControl);
				var location = _mapControl.ViewportPointToLocation(point);
				ShowTooltip (location);

				SetHighlightBrush ();
				Invalidate ();
			};
			
			_routePolyline.MouseLeave += (s, e) =>
			{
				HideTooltip ();

				SetOrdinaryBrush ();
				Invalidate ();
			};
		}

		/*
		 * Not sure if the thing is located under mouse - need to be honest showing the tooltip.
		 * This might be because the way of hittesting. Might need arguments of region and an actual map control, 
		 * but they feel far too complex to use.
		 * Thus, using a simple alternative - first remove from the parent graph and afterwords return. 
		 */
		void Invalidate()
		{
			// Removing and re-adding moves the polyline to the end of Children, so it draws after
			// siblings with the same z-index. The first call comes from the constructor, before
			// the polyline is a child.
			_mapControl.Children.Remove (_routePolyline);
			_mapControl.Children.Add (_routePolyline);
		}

		void ShowTooltip(Location location)
		{
			MapPanel.SetLocation (_tooltipPushpin, location);
			_tooltipPushpin.Content = _tooltipText;
			_tooltipPushpin.Visibility = System.Windows.Visibility.Visible;
		}

		void HideTooltip()
		{
			_tooltipPushpin.Visibility = System.Windows.Visibility.Hidden;
		}

		void SetOrdinaryBrush()
		{
			SetBrush (_ordinaryColor, OrdinaryOpacity);
		}

		void SetHighlightBrush()
		{
			SetBrush (_highlightedColor, HighlightedOpacity);
		}

		void SetBrush(Color color, double opacity)
		{
			// Opacity lives on the brush, so hovering switches between half (0.5) and full (1.0)
			// strength.
			var partialBrush = new SolidColorBrush
			{
				Color = color,
				Opacity = opacity
			};

			_routePolyline.Stroke = partialBrush;
		}
	}
}
