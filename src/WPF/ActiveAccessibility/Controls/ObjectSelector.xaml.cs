/*
 * Lets the user drag from this control to pick an accessibility object anywhere on screen.
 * Pressing the left button resets state, subscribes to global mouse hooks and raises
 * SelectionStarted. Each hooked move is queued to the UI dispatcher to resolve and highlight the
 * object under the pointer. Release unsubscribes, hides the highlight and reports the final choice
 * through SelectionEnded.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AutoMate.Plugins.ActiveAccessibility;
using AutoMate.Plugins.UI.WPF.Controls;
using AutoMate.Utilities.WinApi;
using AutoMate.Utilities.WinApi.GlobalHook;
using Application = System.Windows.Application;
using Color = System.Drawing.Color;
using UserControl = System.Windows.Controls.UserControl;
using MouseEventHandler = AutoMate.Utilities.WinApi.GlobalHook.MouseEventHandler;
using MouseEventArgs = AutoMate.Utilities.WinApi.GlobalHook.MouseEventArgs;

namespace AutoMate.Plugins.UI.WPF.ActiveAccessibility.Controls
{
	/// <summary>
	/// Interaction logic for ObjectSelector.xaml
	/// </summary>
	[ComVisible( false )]
	public partial class ObjectSelector : UserControl
	{
		public event OnObjectSelectionStarted SelectionStarted;
		public event OnObjectSelectionChanged SelectionChanged;
		public event OnObjectSelectionEnded SelectionEnded;

		public ObjectSelector()
		{
			this.InitializeComponent();
			this.PreviousObject = null;
			this.SelectedObject = null;
			this.HR = new HighlightRectangle();
		}
		private static readonly System.Drawing.Color NonSelectableWindow = Color.Red;
		private static readonly System.Drawing.Color SelectableWindow = Color.LightGreen;

		private RECT OldRect { get; set; }
		/// <summary>
		/// Object chosen on the last update, which may be an ancestor if listeners climbed; an
		/// equal object at the next point skips all work.
		/// </summary>
		private AAObject PreviousObject { get; set; }
		private AAObject SelectedObject { get; set; }
		private HighlightRectangle HR { get; set; }


		private void OnMouseLeftButtonDown( object sender, MouseButtonEventArgs e )
		{
			this.OldRect = new RECT();
			this.SelectedObject = null;
			this.PreviousObject = null;
			HookManager.MouseMove += new MouseEventHandler( this.HookManager_MouseMove );
			HookManager.MouseUp += new MouseEventHandler( this.HookManager_MouseUp );
			if( this.SelectionStarted != null )
				this.SelectionStarted( this, new ObjectSelectionStartedEventArgs() );
		}


		private void HookManager_MouseMove( object sender, MouseEventArgs e )
		{
			// The update is queued to the dispatcher at Background priority before it touches the
			// highlight or raises events.
			this.Dispatcher.BeginInvoke(
				(Action)delegate() 
				{
					this.UpdateSelectedWindow( e.X, e.Y, true );
				},
				System.Windows.Threading.DispatcherPriority.Background,
				new object[ 0 ] );
		}
		private void HookManager_MouseUp( object sender, MouseEventArgs e )
		{
			HookManager.MouseMove -= new MouseEventHandler( this.HookManager_MouseMove );
			HookManager.MouseUp -= new MouseEventHandler( this.HookManager_MouseUp );
			this.Dispatcher.BeginInvoke(
				(Action)delegate()
				{
					this.HR.IsVisible = false;
					// With no SelectionEnded listener, the release point is not resolved at all.
					if( this.SelectionEnded != null )
					{
						// Highlight is off because the rectangle was just hidden; if the object at
						// release equals the last one, SelectedObject keeps its value from the
						// last move.
						this.UpdateSelectedWindow( e.X, e.Y, false );
						this.SelectionEnded( this, new ObjectSelectionEndedEventArgs { Current = this.SelectedObject } );
					}
				},
				System.Windows.Threading.DispatcherPriority.Background,
				new object[ 0 ] );
		}

		private static IntPtr GetWindowAtPosition( int x, int y )
		{
			POINT pt = new POINT( x, y );
			return Windows.WindowFromPoint( pt );
		}

		private bool UpdateSelectedWindow( int x, int y, bool highlight )
		{
			AAObject aax = AAObject.FromPoint( x, y );
			AAObject fromPoint = aax;
			bool changed = false;
			// A null result from FromPoint, or the same object as last time, leaves selection and
			// highlight untouched and returns false.
			if( aax != null && !aax.Equals( this.PreviousObject ) )
			{
				ObjectSelectionChangedEventArgs evt = new ObjectSelectionChangedEventArgs();
				// Each pass offers aax to listeners; with none, AllowSelection stays true and the
				// first pass ends the loop. A listener that clears AllowSelection and sets
				// AscendObjectTree moves the check to the parent: child rejected and parent
				// allowed selects the parent; rejecting without ascending ends with no selection.
				do
				{
					evt.AscendObjectTree = false;
					evt.AllowSelection = true;
					evt.Current = aax;
					if( this.SelectionChanged != null )
						this.SelectionChanged( this, evt );

					if( evt.AllowSelection )
						break;

					if( evt.AscendObjectTree )
						aax = aax.Parent;

				}
				while( evt.AscendObjectTree && aax != null );


				// Climbing past the root falls back to the object under the point, still not
				// selectable.
				if( aax == null )
					aax = fromPoint;

				this.SelectedObject = evt.AllowSelection ? aax : null;
				if( highlight )
				{
					RECT rect;
					try
					{
						rect = aax.GetBounds();
					}
					catch
					{
						rect = new RECT();
					}

					if( !this.HR.IsVisible || !rect.Equals( OldRect ) )
					{
						// The rectangle is hidden while it is moved and recolored, then shown
						// again: red for a rejected object, light green for a selectable one.
						this.HR.IsVisible = false;
						this.HR.Location = rect;
						this.HR.SetColor( this.SelectedObject == null ? NonSelectableWindow : SelectableWindow );
						this.HR.IsVisible = true;
						this.OldRect = rect;
					}
				}
				changed = true;
			}

			this.PreviousObject = aax;
			return changed;
		}
	}
}
