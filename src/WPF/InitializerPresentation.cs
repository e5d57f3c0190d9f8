/*
 * Pairs a presentation with InitializerAction through its attribute. Every icon size returns null,
 * and both the constructor and the ActionInitialize handler have empty bodies.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF {
    [ComVisible(false)]
    [ActionPresentation(Presents = typeof(InitializerAction))]
    public class InitializerPresentation : ActionPresentation {
        #region Constructors
        public InitializerPresentation() {

        }

        void RunPresentation_ActionInitialize(object sender, ActionInitializeEventArgs args) {

        }
        #endregion

        #region Properties
        /// <summary>
        /// IconToImageSourceConverter turns a null icon into a null image source.
        /// </summary>
        public override Icon ActionIcon16 {
            get {
                return null;
            }
        }

        public override Icon ActionIcon32 {
            get {
                return null;
            }
        }

        public override Icon ActionIcon48 {
            get {
                return null;
            }
        }

        public override Icon ActionIcon64 {
            get {
                return null;
            }
        }
        #endregion
    }
}
