/*
 * Extends WPF Expander controls through an attached boolean property that hooks or unhooks their
 * Expanded and Collapsed events. With Shift alone held, sibling Expanders under the same logical
 * parent copy the new state, and with Control alone an expand collapses them. Each expand also
 * brings the expander's logical children into view, and all of this follow-up work is queued on
 * the dispatcher at ContextIdle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace AutoMate.Plugins.UI.WPF.Behaviors
{
	[ComVisible(false)]
	public static class AmExpander
	{
		public static readonly DependencyProperty EnableExtensionsProperty =
			DependencyProperty.RegisterAttached("EnableExtensions", typeof(bool), typeof(AmExpander),
				 new UIPropertyMetadata(false, OnEnableExtensionsPropertyChanged));

		private static void OnEnableExtensionsPropertyChanged(DependencyObject dpo, DependencyPropertyChangedEventArgs args)
		{
			var expander = dpo as Expander;
			// Non-Expander targets keep the value but get no handlers. The callback runs only when
			// the value actually changes, so setting true twice does not subscribe twice.
			if (expander == null) return;

			if ((bool) args.NewValue)
			{
				expander.Expanded += OnExpanderExpanded;
				expander.Collapsed += OnExpanderCollapsed;
			}
			else
			{
				expander.Expanded -= OnExpanderExpanded;
				expander.Collapsed -= OnExpanderCollapsed;
			}
		}

		private static void OnExpanderCollapsed(object sender, RoutedEventArgs e)
		{
			var expander = sender as Expander;
			if (expander == null) return;

			// Exact equality means Shift combined with any other modifier does nothing.
			if (Keyboard.Modifiers == ModifierKeys.Shift)
				ToggleSiblingExpanders(expander, expander.IsExpanded);
		}

		private static void OnExpanderExpanded(object sender, RoutedEventArgs e)
		{
			var expander = sender as Expander;
			if (expander == null) return;

			if (Keyboard.Modifiers == ModifierKeys.Shift)
				ToggleSiblingExpanders(expander, expander.IsExpanded);

			// Ctrl-expand passes the opposite state, so expanding one collapses the others; the
			// Collapsed handler has no Control case.
			if (Keyboard.Modifiers == ModifierKeys.Control)
				ToggleSiblingExpanders(expander, !expander.IsExpanded);

			expander.Dispatcher.BeginInvoke((Action) (() =>
			{
				foreach (var child in LogicalTreeHelper.GetChildren(expander))
				{
					var feElm = child as FrameworkElement;
					if (feElm != null)
						feElm.BringIntoView();
				}
			}), DispatcherPriority.ContextIdle);
		}

		private static void ToggleSiblingExpanders(Expander expander, bool expand)
		{
			expander.Dispatcher.BeginInvoke((Action) (() =>
			{
				var parent = LogicalTreeHelper.GetParent(expander);
				foreach (var child in LogicalTreeHelper.GetChildren(parent))
				{
					var peElm = child as Expander;
					// Only Expanders are changed, and the clicked expander is skipped so its own
					// new state stands.
					if (peElm == null || peElm == expander) continue;

					peElm.IsExpanded = expand;
				}
			}), DispatcherPriority.ContextIdle);
		}


		public static bool GetEnableExtensions(DependencyObject obj)
		{
			return (bool) obj.GetValue(EnableExtensionsProperty);
		}

		public static void SetEnableExtensions(DependencyObject obj, bool value)
		{
			obj.SetValue(EnableExtensionsProperty, value);
		}
	}
}
