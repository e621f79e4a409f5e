/*
 * Code-behind for the methodic compatibility group grid, which accepts methodics dragged from
 * another grid. While dragging, the row under the pointer is selected and only a row accepts a
 * Move; on drop, the dragged objects that are Methodic are handed to the view model along with
 * that row's group.
 */
using System.Windows;
using System.Windows.Controls;
using ControlLibrary.DataGridExtensions;
using DataAccess.Entities;
using Utilities.Helpers;
using MethodicConstructor.ViewModel;
using System.Collections.Generic;

namespace MethodicCreationLib.View
{
    public partial class viewMethodicCmptGroups
    {
        public viewMethodicCmptGroups()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing unless the DataContext is a vmMethodicCmptGroups.
        /// </summary>
        private void dgRecords_Drop(object sender, DragEventArgs e)
        {
            var model = DataContext as vmMethodicCmptGroups;
            if (model != null)
            {
                // The target group is taken from the grid row that contains the element under the
                // drop point.
                var row = (e.OriginalSource as FrameworkElement).GetVisualParent<DataGridRow>();
                var methodicCmptGroup = (row.DataContext) as MethodicCmptGroup;

                var data = e.Data.GetData(typeof(DragDropDataGridSelectorData)) as DragDropDataGridSelectorData;
                if (data != null)
                {
                    var methodics = new List<Methodic>();
                    // Dragged objects of other types are ignored, so a drop with no methodics
                    // still calls MoveMethodicsToGroup with an empty list.
                    foreach (var o in data.DataObjects)
                        if (o is Methodic)
                            methodics.Add(o as Methodic);

                    model.MoveMethodicsToGroup(methodics, methodicCmptGroup);
                }

                
            }
        }

        /// <summary>
        /// Allows a Move only over a row; elsewhere the effect is None.
        /// </summary>
        private void dgRecords_CheckDropTarget(object sender, DragEventArgs e)
        {
            var row = (e.OriginalSource as FrameworkElement).GetVisualParent<DataGridRow>();
            if (row == null)
                e.Effects = DragDropEffects.None;
            else
            {
                e.Effects = DragDropEffects.Move;
                // Clears the previous selection so only the hovered row appears selected while
                // dragging.
                dgRecords.SelectedItems.Clear();
                row.IsSelected = true;
            }
            e.Handled = true;
        }
    }
}
