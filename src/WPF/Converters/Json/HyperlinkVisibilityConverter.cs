/*
 * Yields true when the viewer in values[0] is in Picker mode and the viewer's SelectType flags
 * include the SelectType of the token in values[1]. A root token, one with no Parent, is also
 * excluded whenever the viewer selects ParentName. Inputs of other types give false, and
 * ConvertBack throws, so bindings must be one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using AutoMate.Constructs.v11.Json;
using AutoMate.Plugins.UI.WPF.Dialogs.Json.ViewModels;

namespace AutoMate.Plugins.UI.WPF.Converters.Json
{
	public class HyperlinkVisibilityConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values[0] is JsonViewerViewModel jsonViewerViewModel && values[1] is JTokenViewModel jTokenViewModel)
			{
				var isNotParentNameRoot = jsonViewerViewModel.SelectType != JsonSelectType.ParentName || jTokenViewModel.Token.Parent != null;

				// & binds tighter than &&, so this reads (Picker mode & isNotParentNameRoot) && flag
				// match.
				return jsonViewerViewModel.PickerMode == JsonPickerMode.Picker 
					
					& isNotParentNameRoot

					&& jsonViewerViewModel.SelectType.HasFlag(jTokenViewModel.SelectType);
			}
			
			return false;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
