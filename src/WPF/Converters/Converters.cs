/*
 * Value converters for WPF bindings. One shifts a double by a numeric parameter. One narrows a
 * control's width by its visible vertical scroll bar. One masks text with bullets. One maps an
 * enum value to "is not the named member". The converters share no state. The scroll-bar converter
 * searches the visual tree of its first bound value, and the masking and scroll-bar converters
 * support only one-way bindings by throwing from ConvertBack.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace AutoMate.Plugins.UI.WPF.Converters
{
    /// <summary>
    /// Adds the parameter on the way to the target and subtracts it on the way back; for example,
    /// 10.0 with parameter "5" gives 15.0, and 15.0 converts back to 10.0.
    /// </summary>
    [ValueConversion(typeof(double), typeof(double))]
    public class AddConverter : System.Windows.Data.IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                double p = 0;
                // The unboxing cast throws unless value is a boxed double, and the catch then
                // returns value unchanged. The parameter parses with the thread's current culture,
                // not the culture argument, and a parameter that doesn't parse leaves val as it
                // is.
                double val = (double)value;

                if (parameter is not null && double.TryParse(parameter.ToString(), out p))
                {
                    val += p;
                }
                return val;
            }
            catch
            {
                return value;
            }
        }
        public object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                double p = 0;
                double val = (double)value;

                if (parameter is not null && double.TryParse(parameter.ToString(), out p))
                {
                    val -= p;
                }
                return val;
            }
            catch
            {
                return value;
            }
        }
    }

    /// <summary>
    /// Multi-binding converter whose first value is a Control; the other values are ignored. It
    /// returns the control's ActualWidth less the vertical bar's width when the first ScrollViewer
    /// inside the control shows that bar, e.g. 300 - 17 - 4 = 279. A first value that isn't a
    /// Control gives 0.0.
    /// </summary>
    public class ScrollBarWidthSubtractorConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] is Control targetControl)
            {
                if (GetDescendantByType(targetControl, typeof(ScrollViewer)) is ScrollViewer scrollViewer)
                {
                    ScrollBar scrollBar = (ScrollBar)scrollViewer.Template.FindName("PART_VerticalScrollBar", scrollViewer);
                    if (scrollBar.Visibility == Visibility.Visible)
                    {
                        // NOTE: Scroll bar actual width includes 4 pixels for margin, so we must subtract by that value.
                        return targetControl.ActualWidth - scrollBar.ActualWidth - 4;
                    }
                }
                // Without a ScrollViewer, or with a bar that is hidden or collapsed, the full
                // width is returned.
                return targetControl.ActualWidth;
            }

            return 0d;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("ScrollBarWidthSubtractorConverter can only be used OneWay.");
        }

        /// <summary>
        /// Depth-first search that checks element itself first and then its children in order,
        /// returning the first element whose runtime type equals type exactly, so subclasses don't
        /// match.
        /// </summary>
        private static System.Windows.Media.Visual? GetDescendantByType(System.Windows.Media.Visual? element, Type type)
        {
            if (element == null)
            {
                return null;
            }
            if (element.GetType() == type)
            {
                return element;
            }
            Visual foundElement = null;
            // Applying the template builds the control's template children, so an element that
            // hasn't been rendered yet can still be searched.
            if (element is System.Windows.FrameworkElement)
            {
                (element as System.Windows.FrameworkElement)!.ApplyTemplate();
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var visual = VisualTreeHelper.GetChild(element, i) as System.Windows.Media.Visual;
                foundElement = GetDescendantByType(visual, type);

                if (foundElement != null)
                {
                    break;
                }
            }
            return foundElement;
        }
    }

    /// <summary>
    /// Every character except tab, line feed and carriage return becomes '●', so "ab\ncd" becomes
    /// "●●\n●●" and line breaks survive. Null, empty or non-string values give an empty string.
    /// </summary>
    public class TextToBulletConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string text = value as string;
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            char[] characters = text.ToCharArray();

            for (var i = 0; i < characters.Length; ++i)
            {
                if ((characters[i] == '\t') || (characters[i] == '\n') || (characters[i] == '\r'))
                {
                    continue;
                }
                characters[i] = '●';
            }

            return string.Join("", characters);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new InvalidOperationException("TextToBulletConverter can only be used OneWay.");
        }
    }

    /// <summary>
    /// Returns true when the bound enum value differs from the member named by the parameter, e.g.
    /// value Red gives false with "Red" and true with "Blue".
    /// </summary>
    public class ReverseEnumBooleanConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            // A value outside the defined members, such as a combined flag or a cast number, makes
            // the binding fall back.
            if (Enum.IsDefined(value.GetType(), value) == false)
                return DependencyProperty.UnsetValue;

            object parameterValue = Enum.Parse(value.GetType(), parameterString);

            return !parameterValue.Equals(value);
        }

        public object? ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            // Only false names a value, the parameter's; true leaves the source as it is.
            if (!(value is bool) || (bool)value)
                return System.Windows.Data.Binding.DoNothing;
            return Enum.Parse(targetType, parameterString);
        }
    }
}
