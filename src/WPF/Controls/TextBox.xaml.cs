using System.Windows;

namespace AutoMate.Plugins.UI.WPF.Controls
{
    /// <summary>
    /// A text box with a button beside the text that raises ButtonClick, for launching the
    /// expression builder.
    /// </summary>
    public partial class TextBox : IExpressionBuilderControl
    {
        public static readonly RoutedEvent ButtonClickEvent = EventManager.RegisterRoutedEvent("ButtonClick",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TextBox));

        public TextBox()
        {
            InitializeComponent();
        }

        public event RoutedEventHandler ButtonClick
        {
            add => AddHandler(ButtonClickEvent, value);
            remove => RemoveHandler(ButtonClickEvent, value);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            RaiseEvent(new RoutedEventArgs(ButtonClickEvent, this));
        }
    }
}
