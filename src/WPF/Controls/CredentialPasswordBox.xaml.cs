/*
 * Lets the user either type a password or pick a stored credential from a filterable popup list,
 * and exposes either choice as one string. The Password getter returns "AMCredential:" plus the
 * credential name, and ":" plus its connection name if it has one, when a credential is selected;
 * otherwise it returns the typed text. The setter reverses this by matching the string against the
 * list items. Typing and list selection copy the getter's result into the Password dependency
 * property so PasswordChanged bubbles out. FailValidation and ClearValidationError share the
 * failedValidation flag to fade a red border and an error tooltip in and out.
 */
using AutoMate.ActionPlugin;
using AutoMate.Constructs.Security;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace AutoMate.Plugins.UI.WPF.Controls
{
	/// <summary>
	/// Interaction logic for CredentialPasswordBox.xaml
	/// </summary>
	public partial class CredentialPasswordBox : UserControl, IValidatingControl
	{
		/// <summary>
		/// Backing list for CredentialVariablesExternal, which also becomes listCredentials'
		/// ItemsSource.
		/// </summary>
		private List<CredentialViewModel> _CredentialVariablesExternal;

		public static readonly RoutedEvent PasswordChangedEvent = EventManager.RegisterRoutedEvent("PasswordChanged",
										   RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>),
										   typeof(CredentialPasswordBox));

		/// <summary>
		/// True while listCredentials has a selected item; the Password getter reads it to choose
		/// between the credential string and the typed text.
		/// </summary>
		public static DependencyProperty IsCredentialSelectedProperty =
			   DependencyProperty.Register("IsCredentialSelected",
				 typeof(bool),
				 typeof(CredentialPasswordBox),
			   new FrameworkPropertyMetadata(false));

		/// <summary>
		/// Holds what the Password property gives, kept in step with the inner box and the chosen
		/// credential both ways; its change raises PasswordChanged.
		/// </summary>
		public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register("Password",
			typeof(string), typeof(CredentialPasswordBox), new FrameworkPropertyMetadata(string.Empty, OnPasswordChanged));

		/// <summary>
		/// Assigns the new value to the CLR Password only when the getter's current result differs.
		/// A change that came from the control itself therefore does not re-run the setter.
		/// PasswordChanged is then raised with the old and new values.
		/// </summary>
		private static void OnPasswordChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			CredentialPasswordBox passwordBox = (CredentialPasswordBox)obj;
			if (passwordBox.Password != (string)args.NewValue)
				passwordBox.Password = (string)args.NewValue;

			RoutedPropertyChangedEventArgs<string> newArgs = new RoutedPropertyChangedEventArgs<string>(
															(string)args.OldValue, (string)args.NewValue,
															PasswordChangedEvent);

			passwordBox.OnPasswordChanged(newArgs);
		}

		public bool IsCredentialSelected
		{
			get { return (bool)GetValue(IsCredentialSelectedProperty); }
			set { SetValue(IsCredentialSelectedProperty, value); }
		}

		public List<CredentialViewModel> CredentialVariablesExternal
		{
			get { return _CredentialVariablesExternal; }
			set
			{
				// Null is ignored, so the previous list and ItemsSource stay in place.
				if (value != null)
				{
					_CredentialVariablesExternal = value;
					listCredentials.ItemsSource = _CredentialVariablesExternal;
				}
			}
		}

		private bool failedValidation = false;

		public CredentialPasswordBox()
		{
			InitializeComponent();
			// Passes focus on to pwBox when the control itself is focused, or when focus arrives
			// from outside it; focus already inside is left alone.
			GotFocus += (s, e) => {
				if (!e.Handled)
				{
					if (IsFocused)
					{
						pwBox.Focus();
						e.Handled = true;
					}
					else if (!IsKeyboardFocusWithin)
					{
						pwBox.Focus();
						e.Handled = true;
					}
				}
			};
			pwBox.LostFocus += (s, e) => {
				ClearValidationError();
			};
			// Each keystroke clears any error and copies the getter's result into
			// PasswordProperty. While a credential is selected, that result is still the
			// credential string, not the typed text.
			pwBox.PasswordChanged += (s, e) => {
				ClearValidationError();
				SetValue(PasswordProperty, Password);
			};
		}

		public string Password
		{
			// Example: a credential named "Db" with connection name "Prod" gives
			// "AMCredential:Db:Prod"; with a blank connection name it gives "AMCredential:Db".
			get 
			{
				string conn = string.Empty;
				if (IsCredentialSelected && listCredentials.SelectedItem != null)
				{
					CredentialViewModel cred = (listCredentials.SelectedItem as CredentialViewModel);
					if (cred != null && !string.IsNullOrWhiteSpace(cred.CredConnName))
					{
						conn = ":" + cred.CredConnName;
					}
					return string.Format("{0}{1}{2}", "AMCredential:", cred.Name, conn);
				}

				return pwBox.Password;
			}
			set 
			{
				// If an item was selected, deselecting fires listCredentials_SelectionChanged,
				// which clears the inner box and IsCredentialSelected before the new value is
				// applied.
				listCredentials.SelectedIndex = -1;
				
				// A credential string that matches no item leaves nothing selected and the typed
				// text untouched.
				if(value != null && value.StartsWith("AMCredential:"))
				{
					for(int i = 0; i < listCredentials.Items.Count; i++)
					{
						CredentialViewModel cred = (listCredentials.Items[i] as CredentialViewModel);
						if (cred != null)
						{
							// Built exactly as in the getter, so a value read from Password finds
							// its own item again here.
							string conn = (string.IsNullOrWhiteSpace(cred.CredConnName)) ? string.Empty : ":" + cred.CredConnName;

							if (string.Format("{0}{1}{2}", "AMCredential:", cred.Name, conn) == value)
							{
								listCredentials.SelectedIndex = i;
								break;
							}
						}
					}
				}
				else
				{
					pwBox.Password = value;
					IsCredentialSelected = false;
				}
			}
		}

		public event RoutedPropertyChangedEventHandler<string> PasswordChanged
		{
			add { AddHandler(PasswordChangedEvent, value); }
			remove { RemoveHandler(PasswordChangedEvent, value); }
		}

		protected virtual void OnPasswordChanged(RoutedPropertyChangedEventArgs<string> args)
		{
			RaiseEvent(args);
		}

		/// <summary>
		/// Acts only after FailValidation has set the flag. It fades the tooltip out over 1000 ms,
		/// fades the outer border from red to transparent over one second, and gives the inner box
		/// back its 1-unit border.
		/// </summary>
		private void ClearValidationError()
		{
			if (failedValidation)
			{
				ttErrorMessage.BeginAnimation(OpacityProperty, GetFadeOutAnimation(1000));
				bdValidationBorder.BorderBrush = new SolidColorBrush(Colors.Red);

				ColorAnimation ca = new ColorAnimation();
				ca.From = Colors.Red;
				ca.To = Colors.Transparent;
				ca.Duration = new TimeSpan(0, 0, 1);
				pwBox.BorderThickness = new Thickness(1);
				bdValidationBorder.BorderBrush.BeginAnimation(SolidColorBrush.ColorProperty, ca);
			}
			failedValidation = false;
		}

		private DoubleAnimation GetFadeInAnimation(int milliseconds)
		{
			DoubleAnimation da = new DoubleAnimation();
			da.From = 0;
			da.To = 1;
			da.Duration = new Duration(TimeSpan.FromMilliseconds(milliseconds));
			return da;
		}

		private DoubleAnimation GetFadeOutAnimation(int milliseconds)
		{
			DoubleAnimation da = new DoubleAnimation();
			da.From = 1;
			da.To = 0;
			da.Duration = new Duration(TimeSpan.FromMilliseconds(milliseconds));
			return da;
		}

		/// <summary>
		/// Sets the flag that ClearValidationError checks and fades the outer border from the inner
		/// box's border color to red; pwBox.BorderBrush must be a SolidColorBrush or the cast
		/// throws. It then hides the inner border, opens and fades in the tooltip with the message,
		/// and takes focus, which the GotFocus handler passes on to pwBox.
		/// </summary>
		public void FailValidation(string message)
		{
			failedValidation = true;

			ColorAnimation ca = new ColorAnimation();
			ca.From = ((SolidColorBrush)pwBox.BorderBrush).Color;
			ca.To = Colors.Red;
			ca.Duration = new TimeSpan(0, 0, 1);
			bdValidationBorder.BorderBrush = new SolidColorBrush(Colors.Transparent);
			bdValidationBorder.BorderThickness = new Thickness(1);
			bdValidationBorder.BorderBrush.BeginAnimation(SolidColorBrush.ColorProperty, ca);
			ttErrorMessage.PlacementTarget = pwBox;
			ttErrorMessage.Content = message;
			ttErrorMessage.Visibility = Visibility.Visible;
			ttErrorMessage.IsOpen = true;
			ttErrorMessage.BeginAnimation(OpacityProperty, GetFadeInAnimation(1000));
			pwBox.BorderThickness = new Thickness(0);
			Focus();
		}

		private void pwBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			pwBox.SelectAll();
		}

		private void btnLaunchCredentials_PopupOpened(object sender, RoutedEventArgs e)
		{
			txtFilter.Text = "";
			// Shifts the popup left by its content width minus the button width, so its right edge
			// lines up with the button's. Example: content 300 wide and button 24 wide give an
			// offset of -276.
			btnLaunchCredentials.PopupHorizontalOffset = (0 - ((Border)btnLaunchCredentials.PopupContent).ActualWidth) + btnLaunchCredentials.ActualWidth;
		}

		/// <summary>
		/// Every selection change, including deselection, clears the typed password and pushes the
		/// new Password result, then closes the popup.
		/// </summary>
		private void listCredentials_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			IsCredentialSelected = listCredentials.SelectedItem != null;

			if (IsCredentialSelected)
			{
				CredentialViewModel cred = (listCredentials.SelectedItem as CredentialViewModel);
				// Duplicate names show their connection name in parentheses, e.g. "Db (Prod)".
				txtCredential.Text = (cred.IsDuplicateName) ? cred.Name + " (" + cred.CredConnName + ")" : cred.Name;
			}
			else
			{
				txtCredential.Text = string.Empty;
			}

			ClearValidationError();
			pwBox.Password = string.Empty;
			SetValue(PasswordProperty, Password);
			btnLaunchCredentials.IsPopupOpen = false;
		}

		private void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Matching is a case-insensitive substring test; an empty filter matches every item,
			// since IndexOf of "" is 0.
			string filter = txtFilter.Text.Trim().ToLower();
			listCredentials.Items.Filter = delegate (object item)
			{
				bool result = true;

				// Handle nulls
				if (item == null)
				{
					result = false;
				}
				else
				{
					CredentialViewModel cred;
					try
					{
						cred = (CredentialViewModel)item;
					}
					catch
					{
						return false;
					}
					// An item is kept if its name contains the filter, or if it is a duplicate
					// name and its connection name contains the filter.
					if(cred.Name.ToLower().IndexOf(filter) <= -1 && (!cred.IsDuplicateName || !(cred.CredConnName.ToLower().IndexOf(filter) > -1)))
						result = false;
					
				}

				return result;
			};
		}

		private void ClearEntry_Click(object sender, RoutedEventArgs e)
		{
			listCredentials.SelectedIndex = -1;
		}

		private void ClearFilter_Click(object sender, RoutedEventArgs e)
		{
			txtFilter.Text = "";
			// Stops the click from bubbling to enclosing elements.
			e.Handled = true;
		}
	}
}
