/*
 * A concrete ButtonBase with no members of its own, giving click behavior under its own type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace AutoMate.Plugins.UI.WPF.Controls
{
    public class PlainButton : ButtonBase
    {
        #region Constructor

        public PlainButton() { }
        #endregion
    }
}
