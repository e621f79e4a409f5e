/*
 * Lets the user drag methodics onto a group row in dgRecords to move them into that group. While
 * dragging, a move is allowed only over a row, and that row alone is selected. On drop, the
 * dragged Methodic objects and the row's MethodicGroup go to the view model's
 * MoveMethodicsToGroup.
 */
using DataAccess.Entities;
using MethodicConstructor.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Utilities.Helpers;

namespace MethodicCreationLib.View
{
    public partial class viewMethodicGroups : UserControl
    {
        private DataGridRow lastSelectedRow;
        private bool isStartMove;
        public viewMethodicGroups()
        {
            InitializeComponent();
        }
        private void dgRecords_Drop(object sender, DragEventArgs e)
        {
            // Nothing happens if DataContext is not a vmMethodicGroups.
            vmMethodicGroups vm = DataContext as vmMethodicGroups;
            if (vm != null)
            {
                DataGridRow row = VisualHelper.GetVisualParent<DataGridRow>(e.OriginalSource as FrameworkElement);
                MethodicGroup grp = row.DataContext as MethodicGroup;
                // The payload is read by its DragDropDataGridSelectorData type; a drag without
                // that format gives null and is ignored.
                ControlLibrary.DataGridExtensions.DragDropDataGridSelectorData data = (ControlLibrary.DataGridExtensions.DragDropDataGridSelectorData)e.Data.GetData(typeof(ControlLibrary.DataGridExtensions.DragDropDataGridSelectorData));
                if (data != null)
                {
                    List<Methodic> items = new List<Methodic>();
                    // Non-Methodic objects are skipped, so a mixed payload moves only its Methodic
                    // items.
                    foreach (object obj in data.DataObjects)
                    {
                        if (obj is Methodic)
                        {
                            items.Add(obj as Methodic);
                        }
                    }
                    vm.MoveMethodicsToGroup(items, grp);
                }
            }
        }

        private void dgRecords_CheckDropTarget(object sender, DragEventArgs e)
        {
           
                DataGridRow row = VisualHelper.GetVisualParent<DataGridRow>(e.OriginalSource as FrameworkElement);           
            if (row==null)
            {
                e.Effects = DragDropEffects.None;
            }
            else
            {
                e.Effects = DragDropEffects.Move;
                // Clearing first leaves just the hovered row selected, marking the drop target.
                dgRecords.SelectedItems.Clear();
                row.IsSelected = true;
            }
            // Marking the event handled stops later handlers on the route from changing Effects.
            e.Handled = true;
   
        }
    }
}
