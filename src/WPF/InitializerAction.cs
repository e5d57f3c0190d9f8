/*
 * Declares an action with an empty tag and default metadata, adding nothing to what ActionInfo
 * provides.
 */
using System;
using System.Windows.Threading;
using ActiproSoftware.Windows.Themes;
using System.Windows;
using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF {
	[ComVisible(false)]
	[Action(Tag = "")]
	[ActionMetadata]
	public class InitializerAction : ActionInfo {
		#region Constructor
		public InitializerAction() {
		}

		#endregion
	}
}
