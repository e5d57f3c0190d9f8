// Stand-in for a commercial WPF control suite (not served): its themed data grid, a plain DataGrid.

namespace ActiproSoftware.Windows.Controls.DataGrid
{
    public class ThemedDataGrid : System.Windows.Controls.DataGrid
    {
    }
}
