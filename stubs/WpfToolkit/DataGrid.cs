// Stand-in for the WPF Toolkit's DataGrid (Microsoft.Windows.Controls, WPFToolkit.dll): only the
// members that the programs call, handing on to WPF's own DataGrid.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/wpf/2008/toolkit", "Microsoft.Windows.Controls")]

namespace Microsoft.Windows.Controls
{
    /// <summary>WPF's DataGrid, generating the toolkit's DataGridRow as its row containers.</summary>
    public class DataGrid : System.Windows.Controls.DataGrid
    {
        static DataGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataGrid), new FrameworkPropertyMetadata(typeof(System.Windows.Controls.DataGrid)));
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new DataGridRow();
        }
    }

    public class DataGridRow : System.Windows.Controls.DataGridRow
    {
        static DataGridRow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataGridRow), new FrameworkPropertyMetadata(typeof(System.Windows.Controls.DataGridRow)));
        }
    }

    public class DataGridTemplateColumn : System.Windows.Controls.DataGridTemplateColumn
    {
    }
}
