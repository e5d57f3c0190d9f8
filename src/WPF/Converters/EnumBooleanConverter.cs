/*
 * Binds an enum value to a group of checkable controls. Each control passes a member name as its
 * parameter and is checked when the bound value equals that member.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF.Converters {
	[ComVisible(false)]
	public class EnumBooleanConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			string parameterString = parameter as string;
			if (parameterString == null)
				return DependencyProperty.UnsetValue;

			// A value with no named member, such as combined flags, gives UnsetValue rather than
			// false.
			if (Enum.IsDefined(value.GetType(), value) == false)
				return DependencyProperty.UnsetValue;

			object parameterValue = Enum.Parse(value.GetType(), parameterString);

			return parameterValue.Equals(value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			string parameterString = parameter as string;
			if (parameterString == null)
				return DependencyProperty.UnsetValue;

			// Only a checked control names a value; an unchecked one leaves the source as it is.
			if (!(value is bool) || !(bool)value)
				return Binding.DoNothing;
			// Enum.Parse throws if the parameter names no member of the target type.
			return Enum.Parse(targetType, parameterString);
		}
	}
}
