/*
 * Hosts a PresentationBase control in a window. The constructor hands the control a back-reference
 * to the window, places it in pnlPresentation and exposes it as DialogContent. The back-reference
 * lives in a dependency property, so hosted controls can close or resize their window.
 */
using AutoMate.Plugins.UI.WPF.Utilities;
using System.Windows;
using System.Windows.Controls;

namespace AutoMate.Plugins.UI.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for PresentationWindow.xaml
    /// </summary>
    public partial class PresentationWindow : Window
    {
        public UserControl DialogContent { get; private set; }

        public PresentationWindow(PresentationBase usercontrol)
        {
            InitializeComponent();
            // Assigned before the control is added so its handlers can already reach ParentWindow.
            usercontrol.ParentWindow = this;
            this.pnlPresentation.Children.Add(usercontrol);
            DialogContent = usercontrol;
        }
    }

    public class PresentationBase : UserControl
    {
        #region Properties

        private static DependencyProperty ParentWindowProperty;
        public Window ParentWindow
        {
            get { return (Window)GetValue(ParentWindowProperty); }
            set { SetValue(ParentWindowProperty, value); }
        }

        #endregion Properties

        #region Constructors

        static PresentationBase()
        {
            // The metadata gives no default, so ParentWindow stays null until a host window
            // assigns it.
            ParentWindowProperty = DependencyProperty.Register("ParentWindow", typeof(Window), typeof(PresentationBase), new FrameworkPropertyMetadata(), null);
        }

        #endregion Constructors
    }
}
