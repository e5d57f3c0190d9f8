/*
 * Shows a 200 by 200 window placed just past the bottom-right corner of the virtual screen. It
 * holds an expander with the shared expander style and closes about one second after it loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Threading;
using ActiproSoftware.Windows.Themes;
using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF {
	[ComVisible(false)]
	public class Initializer : Window {
		#region Fields
		static RoutedEventHandler loadHandler;
		#endregion

		#region Constructors
		public Initializer() {

			Width = 200;
			Height = 200;

			// Force off screen just to make sure it doesn't accidentally loaded
			Left = SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth;
			Top = SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight;

			StackPanel panel = new StackPanel() { Width = Width, Height = Height };

			Content = panel;

			// FindResource throws if the style key cannot be resolved from this window's resources
			// or the application's.
			Expander expander = new Expander() { Width = panel.Width, Height = panel.Height, Header = "", Style = (Style)FindResource(SharedResourceKeys.ExpanderStyleKey) };
			panel.Children.Add(expander);

			Loaded += (sender, args) => {
				DispatcherTimer timer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(1) };
				timer.Tick += (s, e) => {
					((Window)sender).Close();
					// Stopping the timer after the close keeps the tick from firing again on a
					// window that is already closed.
					timer.Stop();
				};
				timer.Start();
			};
		}

		#endregion
	}
}
