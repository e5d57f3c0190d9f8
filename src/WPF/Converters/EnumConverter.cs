/*
 * Maps enum members to display labels and back, for use both as a binding converter and as a list
 * source through Items. Both maps are built by reflection over the public static fields of Type.
 * Each label comes from an EnumMarkupAttribute when one is present, otherwise from the member's
 * ToString, and members marked HideFromLists are skipped. Type must be set before any conversion
 * or any read of Items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Data;

namespace AutoMate.Plugins.UI.WPF.Converters
{
	[ComVisible(false)]
	public class EnumConverter : IValueConverter
	{
		public EnumConverter()
		{
		}

		public EnumConverter(Type type)
		{
			Type = type;
		}

		IDictionary mDisplayValues;

		IDictionary mReverseValues;

		private Type _Type;

		public Type Type
		{
			get { return _Type; }
			set { _Type = value; }
		}

		public ReadOnlyCollection<KeyValuePair<object, string>> Items
		{
			get
			{
				// Rebuilds both maps on every read, so a changed Type shows up here even though
				// Convert and ConvertBack keep the maps built earlier.
				InitializeDisplayNames();

				List<KeyValuePair<object, string>> itemList = new List<KeyValuePair<object, string>>();
				foreach (DictionaryEntry item in mDisplayValues)
					itemList.Add(new KeyValuePair<object, string>(item.Key, (string)item.Value));

				return itemList.AsReadOnly();
			}
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (mDisplayValues == null)
				InitializeDisplayNames();
			// A value with no entry, such as a hidden member, yields null from the non-generic
			// indexer.
			return mDisplayValues[value];
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (mReverseValues == null)
				InitializeDisplayNames();
			return mReverseValues[value];
		}

		private void InitializeDisplayNames()
		{
			Type dictType = typeof(Dictionary<,>).GetGenericTypeDefinition().MakeGenericType(Type, typeof(string));
			mDisplayValues = (IDictionary)Activator.CreateInstance(dictType);

			mReverseValues = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).GetGenericTypeDefinition().MakeGenericType(typeof(string), Type));

			FieldInfo[] fields = Type.GetFields(BindingFlags.Public | BindingFlags.Static);
			foreach (FieldInfo fieldInfo in fields)
			{
				EnumMarkupAttribute[] markups = (EnumMarkupAttribute[])fieldInfo.GetCustomAttributes(typeof(EnumMarkupAttribute), false);
				EnumMarkupAttribute markup = null;
				if (markups != null && markups.Length > 0)
					markup = markups[0];

				if (markup != null && markup.HideFromLists)
					continue;

				string displayName = markup != null ? EnumMarkupAttribute.GetLabel(fieldInfo, markup) : null;
				object value = fieldInfo.GetValue(null);
				if (displayName == null)
					displayName = value.ToString();
				// Add throws on a repeated key, so two members that share a value or a label stop
				// the build.
				mDisplayValues.Add(value, displayName);
				mReverseValues.Add(displayName, value);
			}
		}
	}
}
