/*
 * Registers four attached properties, IsEnabled, Prefix, Label and BinderPropertyName, that store
 * per-element values read and written through paired static accessors. Apart from the SourceSocket
 * constant, the class only stores these values, and its change callback takes no action.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows;
using AutoMate.Utilities;
using JetBrains.Annotations;

namespace AutoMate.Plugins.UI.WPF.Behaviors
{
	[ComVisible(false)]
	public static class VariableSource
	{
		#region Constants

		[UsedImplicitly]
		public const string SourceSocket = "SourceSocket";

		#endregion Constants

		#region DependancyProperties

		/// <summary>
		/// Defaults to false; changes go through OnIsEnabledPropertyChanged.
		/// </summary>
		public static readonly DependencyProperty IsEnabledProperty =
			DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(VariableSource),
				new UIPropertyMetadata(false, OnIsEnabledPropertyChanged));

		/// <summary>
		/// The string properties have no default in their metadata, so reading one that was never
		/// set returns null.
		/// </summary>
		public static readonly DependencyProperty PrefixProperty =
			DependencyProperty.RegisterAttached("Prefix", typeof(string), typeof(VariableSource), new UIPropertyMetadata());

		public static readonly DependencyProperty LabelProperty =
			DependencyProperty.RegisterAttached("Label", typeof(string), typeof(VariableSource), new UIPropertyMetadata());

		public static readonly DependencyProperty BinderPropertyNameProperty =
			DependencyProperty.RegisterAttached("BinderPropertyName", typeof(string), typeof(VariableSource), new UIPropertyMetadata());

		#endregion DependancyProperties

		#region EventHandlers

		/// <summary>
		/// Empty handler: a change to IsEnabled is stored but triggers nothing else.
		/// </summary>
		[SuppressMessage("ReSharper", "UnusedParameter.Local")]
		private static void OnIsEnabledPropertyChanged(DependencyObject dpo, DependencyPropertyChangedEventArgs args)
		{
		}

		#endregion EventHandlers

		#region Accessors

		/// <summary>
		/// Getters cast the stored value directly, so obj must not be null.
		/// </summary>
		public static bool GetIsEnabled(DependencyObject obj)
		{
			return (bool) obj.GetValue(IsEnabledProperty);
		}

		public static void SetIsEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(IsEnabledProperty, value);
		}

		public static string GetPrefix(DependencyObject obj)
		{
			return (string) obj.GetValue(PrefixProperty);
		}

		public static void SetPrefix(DependencyObject obj, string value)
		{
			obj.SetValue(PrefixProperty, value);
		}

		public static string GetLabel(DependencyObject obj)
		{
			return (string) obj.GetValue(LabelProperty);
		}

		public static void SetLabel(DependencyObject obj, string value)
		{
			obj.SetValue(LabelProperty, value);
		}

		public static string GetBinderPropertyName(DependencyObject obj)
		{
			return (string) obj.GetValue(BinderPropertyNameProperty);
		}

		public static void SetBinderPropertyName(DependencyObject obj, string value)
		{
			obj.SetValue(BinderPropertyNameProperty, value);
		}

		#endregion Accessors
	}
}
