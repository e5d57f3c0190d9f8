/*
 * Maps a JToken to its parent's JTokenType, giving JTokenType.None for a root token and null for
 * any value that is not a JToken. ConvertBack throws, so bindings must be one-way.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Windows.Data;

namespace AutoMate.Plugins.UI.WPF.Converters.Json
{
	public class ParentTokenTypeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is JToken token)
				return token.Parent?.Type ?? JTokenType.None;

			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
