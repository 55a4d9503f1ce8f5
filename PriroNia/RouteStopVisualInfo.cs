using MapControl;
using System;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;

namespace PriroNia
{
	/// <summary>
	/// Shows a route stop as a circle with a tooltip. Stops at the same point can share one
	/// instance by appending tooltip text.
	/// </summary>
	public class RouteStopVisualInfo
	{
		readonly Map _mapControl;
		readonly Color _ordinaryColor = Colors.Green;
		readonly Color _highlightedColor = Colors.Yellow;
		Path _routeStop;
		Pushpin _tooltipPushpin;
		string _tooltipText;
		readonly Location _location;

		public RouteStopVisualInfo (Map mapControl, Location point, string tooltipText)
		{
			_mapControl = mapControl;
			_tooltipText = tooltipText;
			_location = point;

			InitPath(point);
			InitTooltip();
			InitEvents ();

			Invalidate ();
		}

		public bool IsSamePoint(Location point)
		{
			// Single.Epsilon is the smallest positive float, so this is effectively exact equality
			// of coordinates. Nearby stops are not merged.
			return Math.Abs (_location.Latitude - point.Latitude) < Single.Epsilon &&
					Math.Abs (_location.Longitude - point.Longitude) < Single.Epsilon;
		}

		/// <summary>
		/// For example, "A" followed by AddTooltipText("B") gives "A\n-----------------\nB". The
		/// pushpin content is updated at once, even while the tooltip is visible.
		/// </summary>
		public void AddTooltipText(string text)
		{
			_tooltipText += "\n-----------------\n";
			_tooltipText += text;
			_tooltipPushpin.Content = _tooltipText;
		}

		public void Clear()
		{
			_mapControl.Children.Remove (_tooltipPushpin);
			_mapControl.Children.Remove (_routeStop);
		}

		void InitPath(Location point)
		{
			// The geometry shares the map's ScaleTransform, so the drawn size of the 75-unit
			// radius changes with that transform.
			_routeStop = new Path 
			{ 
				Data = new System.Windows.Media.EllipseGeometry
				{ 
					RadiusX = 75, 
					RadiusY = 75,
					Transform = _mapControl.ScaleTransform
				}
			};
			MapPanel.SetLocation(_routeStop, point);
			// Z-index 1 puts the stop above elements left at 0 and below its tooltip at 2.
			System.Windows.Controls.Panel.SetZIndex (_routeStop, 1);
			SetOrdinaryBrush ();
		}
		void InitTooltip()
		{
			_tooltipPushpin = new Pushpin
			{
				Visibility = System.Windows.Visibility.Hidden
			};
			System.Windows.Controls.Panel.SetZIndex (_tooltipPushpin, 2);
			// Unlike a segment tooltip, this one is fixed at the stop's location rather than at
			// the cursor.
			MapPanel.SetLocation (_tooltipPushpin, _location);
			_tooltipPushpin.Content = _tooltipText;
			_mapControl.Children.Add (_tooltipPushpin);
		}

		void InitEvents()
		{
			_routeStop.MouseEnter += (a, e) => 
			{
				ShowTooltip ();
				SetHighlightBrush ();
				Invalidate ();
			};
			
			_routeStop.MouseLeave += (s, e) =>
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
			_mapControl.Children.Remove (_routeStop);
			_mapControl.Children.Add (_routeStop);
		}

		void SetOrdinaryBrush()
		{
			SetBrush (_ordinaryColor);
		}

		void SetHighlightBrush()
		{
			SetBrush (_highlightedColor);
		}

		void SetBrush(Color color)
		{
			var partialBrush = new SolidColorBrush
			{
				Color = color
			};

			_routeStop.Stroke = partialBrush;
			_routeStop.Fill = partialBrush;
			// Opacity is set on the Path, not the brush, so both colors draw at half opacity.
			// Highlighting changes only the color.
			_routeStop.Opacity = 0.5;
		}

		void ShowTooltip()
		{
			_tooltipPushpin.Visibility = Visibility.Visible;
		}

		void HideTooltip()
		{
			_tooltipPushpin.Visibility = Visibility.Hidden;
		}
	}
}
