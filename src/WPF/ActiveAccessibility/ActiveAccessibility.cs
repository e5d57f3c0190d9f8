/*
 * Event-argument types for an object-selection sequence: a start event with no data, change events
 * that carry the current accessible object plus two settable flags, and an end event that carries
 * the final object.
 */
using System;
using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF.ActiveAccessibility
{
	#region AAUI Delegates

	[ComVisible(false)]
	public class ObjectSelectionChangedEventArgs : EventArgs
	{
		/// <summary>
		/// These are plain backing fields with public setters, so a handler that receives these
		/// arguments can change either flag or the object.
		/// </summary>
		private bool allowSelection;
		private bool ascendObjectTree;
		private AutoMate.Plugins.ActiveAccessibility.AAObject current;

		public bool AllowSelection
		{
			get { return allowSelection; }
			set { allowSelection = value; }
		}

		public bool AscendObjectTree
		{
			get { return ascendObjectTree; }
			set { ascendObjectTree = value; }
		}

		public AutoMate.Plugins.ActiveAccessibility.AAObject Current
		{
			get { return current; }
			set { current = value; }
		}
	}

	[ComVisible(false)]
	public class ObjectSelectionEndedEventArgs : EventArgs
	{
		private AutoMate.Plugins.ActiveAccessibility.AAObject current;

		public AutoMate.Plugins.ActiveAccessibility.AAObject Current
		{
			get { return current; } 
			set { current = value; }
		}
	}

	[ComVisible(false)]
	public class ObjectSelectionStartedEventArgs : EventArgs
	{
	}

	#endregion //AAUI Delegates

}
