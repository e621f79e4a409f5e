// Stand-in for the ControlLibrary library: a data grid whose selected rows can be dragged out as DragDropDataGridSelectorData.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ControlLibrary.DataGridExtensions.DataGridFilters
{
    /// <summary>
    /// Таблица данных: выделенные строки перетаскиваются мышью
    /// </summary>
    public class FilteredDataGrid : DataGrid
    {
        private Point dragStartPoint;
        private bool isDragPossible;

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            dragStartPoint = e.GetPosition(this);
            isDragPossible = ContainerFromElement(this, e.OriginalSource as DependencyObject) is DataGridRow;
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (!isDragPossible || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Vector offset = e.GetPosition(this) - dragStartPoint;
            if (System.Math.Abs(offset.X) < SystemParameters.MinimumHorizontalDragDistance && System.Math.Abs(offset.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            isDragPossible = false;
            DataGridRow row = ContainerFromElement(this, e.OriginalSource as DependencyObject) as DataGridRow;
            if (row == null || !row.IsSelected || row.IsEditing || SelectedItems.Count == 0)
            {
                return;
            }
            DragDropDataGridSelectorData data = new DragDropDataGridSelectorData(new ArrayList(SelectedItems));
            DragDrop.DoDragDrop(this, new DataObject(typeof(DragDropDataGridSelectorData), data), DragDropEffects.Move);
        }
    }
}
