/*
 * Code-behind for a user control hidden from COM whose only logic is loading its XAML-defined
 * layout in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using AutoMate.Plugins.Utilities;
using System.IO;
using System.Runtime.InteropServices;

namespace AutoMate.Plugins.UI.WPF.Controls
{
	/// <summary>
	/// Interaction logic for FileAttributes.xaml
	/// </summary>
	[ComVisible(false)]
	public partial class FileAttributes : UserControl
	{
		public FileAttributes()
		{
			InitializeComponent();
		}
	}
}
