using System.Windows;
using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF.Controls
{
    /// <summary>
    /// Represents a WPF control providing expression builder functionality.
    /// </summary>
    [ComVisible(false)]
    public interface IExpressionBuilderControl
    {
        /// <summary>
        /// Occurs when the control's button is clicked.
        /// </summary>
        event RoutedEventHandler ButtonClick;
    }
}
