using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace AutoMate.Plugins.UI.WPF.Converters.Json
{
	public class JPropertyTypeToColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Null or non-JSON input stays None and falls through to black.
			var type = JTokenType.None;
			// Checked before JToken because JProperty derives from JToken; in the other order
			// every property name would get the Property type and render black.
			if (value is JProperty property)
			{
				//For displaying a color for the JProperty.Name property, we need to
				//a) convert the value to a JProperty (value is typically the parent JObject)
				//b) peer into the JToken of Value (held in JProperty.Value) to determine it's type to color the name
				type = property.Value.Type;
			}
			else if (value is JToken token)
			{
				type = token.Type;
			}
			switch (type)
			{
				case JTokenType.String:
					return new BrushConverter().ConvertFrom("#FF219F46");
				case JTokenType.Integer:
				case JTokenType.Float:
					return new BrushConverter().ConvertFrom("#FF0177CE");
				case JTokenType.Boolean:
					return new SolidColorBrush(Colors.OrangeRed);
				case JTokenType.Null:
					return new SolidColorBrush(Colors.Plum);
				case JTokenType.None:
					break;
				case JTokenType.Object:
					return new BrushConverter().ConvertFrom("#FF729FCF");
				case JTokenType.Array:
					return new BrushConverter().ConvertFrom("#FFBB1C29");
				case JTokenType.Constructor:
				case JTokenType.Property:
				case JTokenType.Comment:
				case JTokenType.Undefined:
				case JTokenType.Date:
				case JTokenType.Raw:
				case JTokenType.Bytes:
				case JTokenType.Guid:
				case JTokenType.Uri:
				case JTokenType.TimeSpan:
					break;
				// Enum values not listed above throw, so any further JTokenType needs its own
				// case.
				default:
					throw new ArgumentOutOfRangeException();
			}
	
			return new SolidColorBrush(Colors.Black);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException("Conversion is one way only.");
		}
	}
}
