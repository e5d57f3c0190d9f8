/*
 * Wraps an inner password box, exposing its text as a Password dependency property and a bubbling
 * PasswordChanged routed event, and adds a validation display. Typing flows from the inner box
 * into the property, which raises the event; setting the property from outside writes back to the
 * inner box. FailValidation animates the border to red and fades in an error tooltip. The next
 * edit in the inner box, or its loss of focus, fades both out again, with failedValidation
 * tracking the state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF.Controls
{
	[ComVisible( false )]
	public partial class PasswordBox : UserControl, IValidatingControl
	{
		public static readonly RoutedEvent PasswordChangedEvent = EventManager.RegisterRoutedEvent( "PasswordChanged",
																			   RoutingStrategy.Bubble,
																			   typeof( RoutedPropertyChangedEventHandler<String> ),
																			   typeof( PasswordBox ) );
		/// <summary>
		/// Kept in step with the inner box both ways; its change raises PasswordChanged.
		/// </summary>
		public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register( "Password", typeof( String ),
																			   typeof( PasswordBox ),
																			   new FrameworkPropertyMetadata( String.Empty, OnPasswordChanged ) );
		private bool failedValidation = false;

		private static void OnPasswordChanged( DependencyObject obj, DependencyPropertyChangedEventArgs args )
		{
			PasswordBox pwd = (PasswordBox)obj;
			// The comparison breaks the loop: writing the inner box fires its PasswordChanged,
			// which calls SetValue with the same value, and the property system raises no second
			// change for an equal value.
			if( pwd.pwBox.Password != (string)args.NewValue )
				pwd.pwBox.Password = (string)args.NewValue;
			RoutedPropertyChangedEventArgs<String> e = new RoutedPropertyChangedEventArgs<string>( (string)args.OldValue, (string)args.NewValue, PasswordChangedEvent );
			pwd.OnPasswordChanged( e );
		}

		public PasswordBox()
		{
			InitializeComponent();
			// GotFocus bubbles, so it also arrives when the inner box gains focus; marking it
			// handled keeps the forward from repeating.
			this.GotFocus += delegate( object s, RoutedEventArgs e ) { if( !e.Handled ) { this.pwBox.Focus(); e.Handled = true; } };
			this.pwBox.LostFocus += delegate { ClearValidationError(); };
			this.pwBox.PasswordChanged += delegate { ClearValidationError(); SetValue( PasswordProperty, pwBox.Password ); };
		}

		/// <summary>
		/// Reads and writes the inner box directly; writes reach the dependency property through
		/// the inner box's PasswordChanged handler.
		/// </summary>
		public String Password
		{
			get { return pwBox.Password; }
			set { pwBox.Password = value; }
		}

		public event RoutedPropertyChangedEventHandler<String> PasswordChanged
		{
			add { this.AddHandler( PasswordChangedEvent, value ); }
			remove { this.RemoveHandler( PasswordChangedEvent, value ); }
		}

		protected virtual void OnPasswordChanged( RoutedPropertyChangedEventArgs<String> args )
		{
			this.RaiseEvent( args );
		}

		private void ClearValidationError()
		{
			// Only a failed state is animated back: the outer border goes from red to transparent
			// over one second, and the inner border gets back the thickness of 1 that
			// FailValidation removed.
			if( failedValidation )
			{
				ttErrorMessage.BeginAnimation( OpacityProperty, GetFadeOutAnimation( 1000 ) );
				bdValidationBorder.BorderBrush = new SolidColorBrush( Colors.Red );
				ColorAnimation colorAnimation = new ColorAnimation();
				colorAnimation.From = Colors.Red;
				colorAnimation.To = Colors.Transparent;
				colorAnimation.Duration = new Duration( new TimeSpan( 0, 0, 1 ) );
				pwBox.BorderThickness = new Thickness( 1 );
				bdValidationBorder.BorderBrush.BeginAnimation( SolidColorBrush.ColorProperty, colorAnimation );
			}
			failedValidation = false;
		}

		private DoubleAnimation GetFadeInAnimation( int milliseconds )
		{
			var anim = new DoubleAnimation();
			anim.From = 0.0;
			anim.To = 1.0;
			anim.Duration = new Duration( TimeSpan.FromMilliseconds( milliseconds ) );
			return anim;
		}

		private DoubleAnimation GetFadeOutAnimation( int milliseconds )
		{
			var anim = new DoubleAnimation();
			anim.From = 1.0;
			anim.To = 0.0;
			anim.Duration = new Duration( TimeSpan.FromMilliseconds( milliseconds ) );
			return anim;
		}

		public void FailValidation( string message )
		{
			failedValidation = true;
			ColorAnimation colorAnimation = new ColorAnimation();
			// The animation starts from the inner box's current border color; a brush that is not
			// a SolidColorBrush makes this cast throw.
			colorAnimation.From = ( ( SolidColorBrush )pwBox.BorderBrush ).Color;
			colorAnimation.To = Colors.Red;
			colorAnimation.Duration = new Duration( new TimeSpan( 0, 0, 1 ) );
			bdValidationBorder.BorderBrush = new SolidColorBrush( Colors.Transparent );
			bdValidationBorder.BorderThickness = new Thickness( 1 );
			bdValidationBorder.BorderBrush.BeginAnimation( SolidColorBrush.ColorProperty, colorAnimation );

			ttErrorMessage.PlacementTarget = pwBox;
			ttErrorMessage.Content = message;
			ttErrorMessage.Visibility = Visibility.Visible;
			ttErrorMessage.IsOpen = true;

			ttErrorMessage.BeginAnimation( OpacityProperty, GetFadeInAnimation( 1000 ) );
			// The inner border is hidden so the animated outer border shows in its place.
			pwBox.BorderThickness = new Thickness( 0 );
			this.Focus();
		}

		private void pwBox_GotKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
		{
			pwBox.SelectAll();
		}
	}
}
