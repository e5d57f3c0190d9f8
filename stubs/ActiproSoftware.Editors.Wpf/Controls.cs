// Stand-in for a commercial WPF control suite (not served): the date editor, the popup button and the
// shared theme's expander style, in their plainest working form.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/shared", "ActiproSoftware.Windows.Controls")]

namespace ActiproSoftware.Windows.Controls.Editors
{
    /// <summary>A date picker.</summary>
    public class DateTimeEditBox : DatePicker
    {
    }
}

namespace ActiproSoftware.Windows.Controls
{
    /// <summary>A button that opens its PopupContent below itself when clicked.</summary>
    public class PopupButton : Button
    {
        public static readonly DependencyProperty PopupContentProperty = DependencyProperty.Register(
            nameof(PopupContent), typeof(object), typeof(PopupButton),
            new PropertyMetadata(null, (d, e) => ((PopupButton)d).popup.Child = e.NewValue as UIElement));

        public static readonly DependencyProperty IsPopupOpenProperty = DependencyProperty.Register(
            nameof(IsPopupOpen), typeof(bool), typeof(PopupButton),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((PopupButton)d).popup.IsOpen = (bool)e.NewValue));

        public static readonly DependencyProperty PopupHorizontalOffsetProperty = DependencyProperty.Register(
            nameof(PopupHorizontalOffset), typeof(double), typeof(PopupButton),
            new PropertyMetadata(0d, (d, e) => ((PopupButton)d).popup.HorizontalOffset = (double)e.NewValue));

        public static readonly RoutedEvent PopupOpenedEvent = EventManager.RegisterRoutedEvent(
            nameof(PopupOpened), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PopupButton));

        private readonly Popup popup;

        public PopupButton()
        {
            popup = new Popup { PlacementTarget = this, Placement = PlacementMode.Bottom, StaysOpen = false };
            popup.Opened += (s, e) => RaiseEvent(new RoutedEventArgs(PopupOpenedEvent, this));
            popup.Closed += (s, e) => IsPopupOpen = false;
        }

        public object PopupContent
        {
            get => GetValue(PopupContentProperty);
            set => SetValue(PopupContentProperty, value);
        }

        public bool IsPopupOpen
        {
            get => (bool)GetValue(IsPopupOpenProperty);
            set => SetValue(IsPopupOpenProperty, value);
        }

        public double PopupHorizontalOffset
        {
            get => (double)GetValue(PopupHorizontalOffsetProperty);
            set => SetValue(PopupHorizontalOffsetProperty, value);
        }

        public event RoutedEventHandler PopupOpened
        {
            add => AddHandler(PopupOpenedEvent, value);
            remove => RemoveHandler(PopupOpenedEvent, value);
        }

        protected override void OnClick()
        {
            base.OnClick();
            IsPopupOpen = !IsPopupOpen;
        }
    }
}

namespace ActiproSoftware.Windows.Themes
{
    public static class SharedResourceKeys
    {
        /// <summary>Resolves to the expander style in this assembly's Themes/Generic.xaml.</summary>
        public static ComponentResourceKey ExpanderStyleKey { get; } =
            new ComponentResourceKey(typeof(SharedResourceKeys), nameof(ExpanderStyleKey));
    }
}
