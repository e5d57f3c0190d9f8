using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI
{
    /// <summary>
    /// The pane that holds an activity's settings; launches the host's expression builder for the
    /// text boxes in it.
    /// </summary>
    [ComVisible(false)]
    public class ActivityPropertyPane
    {
        private readonly UiEngine engine;

        public ActivityPropertyPane(UiEngine engine)
        {
            this.engine = engine;
        }

        /// <summary>
        /// Puts the expression that the host returns into the sender's text; a cancelled builder
        /// leaves the text as it was.
        /// </summary>
        public void LaunchExpressionBuilder(object sender)
        {
            var textBox = sender as System.Windows.Controls.TextBox;
            string expression;
            if (textBox != null && engine.LaunchExpressionBuilder(textBox.Text, out expression))
                textBox.Text = expression;
        }
    }
}
