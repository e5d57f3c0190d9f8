namespace AutoMate.Plugins.UI.WPF.Controls
{
    /// <summary>
    /// The text box that holds a search text.
    /// </summary>
    public class SearchTextBox : System.Windows.Controls.TextBox
    {
    }
}
