// Stand-in for the ControlLibrary library: the data grid used for nested (row details) tables.
using System.Windows.Controls;

namespace ControlLibrary.DataGridExtensions
{
    /// <summary>
    /// Таблица данных (используется как вложенная таблица строки)
    /// </summary>
    public class ExtendedDataGrid : DataGrid
    {
    }
}
