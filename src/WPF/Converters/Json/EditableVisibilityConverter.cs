/*
 * Yields true only when values[0] is a JsonViewerViewModel in Editor mode and values[1] is a
 * JTokenViewModel whose SelectType is Value. Any other inputs, including values of other types,
 * give false. ConvertBack throws, so bindings must be one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using AutoMate.Constructs.v11.Json;
using AutoMate.Plugins.UI.WPF.Dialogs.Json.ViewModels;
using Newtonsoft.Json.Linq;

namespace AutoMate.Plugins.UI.WPF.Converters.Json
{
	public class EditableVisibilityConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values[0] is JsonViewerViewModel jsonViewerViewModel && values[1] is JTokenViewModel jTokenViewModel)
				return jsonViewerViewModel.PickerMode == JsonPickerMode.Editor
					&& jTokenViewModel.SelectType == JsonSelectType.Value;

			return false;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
