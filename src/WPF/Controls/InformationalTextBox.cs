namespace AutoMate.Plugins.UI.WPF.Controls
{
    /// <summary>
    /// The text box that holds a filter text.
    /// </summary>
    public class InformationalTextBox : System.Windows.Controls.TextBox
    {
    }
}
