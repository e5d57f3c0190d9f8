/*
 * Builds a tab-like outline for a ContentPresenter. The path runs down the left edge, curves into
 * a bottom line, then sweeps up to the top right. Its size comes from the presenter's rendered
 * size.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF.Converters {
	[ComVisible(false)]
	public class ContentToPathConverter : IValueConverter  {
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			PathSegmentCollection psc = new PathSegmentCollection(4);
			ContentPresenter cp = (ContentPresenter) value;
			// Height and width are padded by 40% and 25%, with a floor of 10. For example, 20 by
			// 40 gives ch 28 and cw 50, so the corner curve ends at (8.4, 28) and the final sweep
			// ends at (86.4, 0).
			double ch = cp.ActualHeight > 10 ? 1.4*cp.ActualHeight : 10;
			double cw = cp.ActualWidth > 10 ? 1.25*cp.ActualWidth : 10;
			psc.Add(new LineSegment() { 
						Point = new System.Windows.Point(1, 0.7*ch),
						IsStroked = true });
			psc.Add(new BezierSegment() {
						Point1 = new System.Windows.Point(1, 0.9*ch),
						Point2 = new System.Windows.Point(0.1*ch, ch), 
						Point3 = new System.Windows.Point(0.3*ch, ch),
						IsStroked = true});
			psc.Add(new LineSegment() { 
						Point = new System.Windows.Point(cw, ch), 
						IsStroked = true });
			psc.Add(new BezierSegment() { 
						Point1 = new System.Windows.Point(cw+ 0.6*ch, ch), 
						Point2 = new System.Windows.Point(cw+ch, 0),
						Point3 = new System.Windows.Point(cw+ch * 1.3, 0),
						IsStroked = true});
		    // Passing false leaves the figure open, so no edge joins the end back to the start at
		    // (1, 0).
		    PathFigure figure = new PathFigure(new System.Windows.Point(1, 0.0), psc, false);

			return new PathGeometry() { Figures = { figure }};
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			throw new NotImplementedException();
		} 
	}
}	
