/*
 * Wraps an inner text box, txtMaskedInput, behind a Text dependency property. Text binds two-way
 * by default and raises a bubbling TextChanged routed event with the old and new values on every
 * change. The properties for return, tab, wrapping and mask font size are only stored by this
 * class. The inner box is emptied each time it gains focus, and copy and cut are blocked on it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;

namespace AutoMate.Plugins.UI.WPF.Controls
{
	/// <summary>
	/// Interaction logic for MaskedTextBox.xaml
	/// </summary>
	public partial class MaskedTextBox : UserControl
	{
		public static readonly RoutedEvent TextChangedEvent = EventManager.RegisterRoutedEvent("TextChanged",
										   RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>),
										   typeof(MaskedTextBox));

		/// <summary>
		/// Defaults to null. Because it binds two-way by default, a binding on Text writes user
		/// edits back to its source without setting Mode.
		/// </summary>
		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register("Text",
				typeof(string),
				typeof(MaskedTextBox),
				new FrameworkPropertyMetadata(null,
						 FrameworkPropertyMetadataOptions.BindsTwoWayByDefault
						 | FrameworkPropertyMetadataOptions.AffectsRender,
						 new PropertyChangedCallback(OnTextChanged)));

		public static readonly DependencyProperty AcceptsReturnProperty =
			DependencyProperty.Register("AcceptsReturn",
				typeof(bool),
				typeof(MaskedTextBox),
			   new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure));

		public static readonly DependencyProperty AcceptsTabProperty =
			DependencyProperty.Register("AcceptsTab",
									  typeof(bool),
									  typeof(MaskedTextBox),
									  new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None));

		public static readonly DependencyProperty TextWrappingProperty =
			DependencyProperty.Register("TextWrapping",
									  typeof(TextWrapping),
									  typeof(MaskedTextBox),
									  new FrameworkPropertyMetadata(TextWrapping.NoWrap,
																 FrameworkPropertyMetadataOptions.None));

		public static readonly DependencyProperty MaskFontSizeProperty =
			DependencyProperty.Register("MaskFontSize",
				typeof(double),
				typeof(MaskedTextBox),
			 new FrameworkPropertyMetadata(12.0) { });

		/// <summary>
		/// Turns the property change into routed event args and raises them through the virtual
		/// OnTextChanged, so a subclass can override how TextChanged is raised.
		/// </summary>
		private static void OnTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			MaskedTextBox maskedBox = (MaskedTextBox)obj;

			RoutedPropertyChangedEventArgs<string> newArgs = new RoutedPropertyChangedEventArgs<string>(
															(string)args.OldValue, (string)args.NewValue,
															TextChangedEvent);

			maskedBox.OnTextChanged(newArgs);
		}

		public event RoutedPropertyChangedEventHandler<string> TextChanged
		{
			add { AddHandler(TextChangedEvent, value); }
			remove { RemoveHandler(TextChangedEvent, value); }
		}

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public bool AcceptsReturn
		{
			get { return (bool)GetValue(AcceptsReturnProperty); }
			set { SetValue(AcceptsReturnProperty, value); }
		}

		public bool AcceptsTab
		{
			get { return (bool)GetValue(AcceptsTabProperty); }
			set { SetValue(AcceptsTabProperty, value); }
		}

		public TextWrapping TextWrapping
		{
			get { return (TextWrapping)GetValue(TextWrappingProperty); }
			set { SetValue(TextWrappingProperty, value); }
		}

		public double MaskFontSize
		{
			get { return (double)GetValue(MaskFontSizeProperty); }
			set { SetValue(MaskFontSizeProperty, value); }
		}

		public MaskedTextBox()
		{
			InitializeComponent();
		}

		protected virtual void OnTextChanged(RoutedPropertyChangedEventArgs<string> args)
		{
			RaiseEvent(args);
		}

		private void txtMaskedInput_GotFocus(object sender, RoutedEventArgs e)
		{
			// The clear is queued on the dispatcher, so it runs after the current focus handling
			// finishes; every visit to the box erases what was there.
			txtMaskedInput.Dispatcher.BeginInvoke(new Action(() => txtMaskedInput.Clear()));
		}

		/// <summary>
		/// Handling Copy and Cut in the preview stage stops them before the text box executes them,
		/// so the content cannot reach the clipboard; Paste is not affected.
		/// </summary>
		private void txtMaskedInput_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut)
			{
				e.Handled = true;
			}
		}
	}
}
