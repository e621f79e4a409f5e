/*
 * Code-behind for the methodic editor. It copies the test grid's selection into the view model and
 * switches tabs when the quality-sign checkbox changes or an Add button is clicked. It moves
 * through the main tab control with Next and Prev. It routes edit endings in the reaction-mix and
 * channel grids to IEditableObject commit or cancel. It also writes chosen print template paths
 * into text boxes. The tests grid handler is attached in the constructor; the other handlers must
 * be wired in the markup.
 */
using System.Windows;
using System.Windows.Controls;
using Utilities;
using System.ComponentModel;
using System.Windows.Input;
using DataAccess;
using DataAccess.Entities;
using Microsoft.Win32;
using Utilities.MVVM;
using MethodicConstructor.ViewModel;
using ControlLibrary.DataGridExtensions;
using MethodicDescriptionLib;
using CommonLib;


namespace MethodicConstructor.View
{
    public partial class viewMethodicEdit : System.Windows.Controls.UserControl
	{

        public viewMethodicEdit()
		{
			this.InitializeComponent();

            // Attached after InitializeComponent, because dgTests exists only once the XAML has
            // been loaded.
            this.dgTests.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(dgTests_SelectionChanged);
		}

		/// <summary>
		/// Реализация моноселекта для элементов таблицы "Исследования",
		/// производится с целью сохранения последних выделенных элементов в ViewModel
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        void dgTests_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // If the DataContext is missing or is another type, the selection is not copied at
            // all.
            vmMethodicEdit vmMethodic = this.DataContext as vmMethodicEdit;
            if (vmMethodic != null)
            {
                // The list is cleared and then refilled, so SelectedTests holds exactly the grid's
                // current selection in grid order rather than adding up changes.
                vmMethodic.SelectedTests.Clear();
                foreach (object ob in this.dgTests.SelectedItems)
                {
                    vmMethodic.SelectedTests.Add((ob as vmTestEdit));
                }
            }
        }

        /// <summary>
        /// Отработка события при активации свойства "Результаты рассчитываются с учетом признаков качества"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboxUseFun_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Checking selects the first results-processing tab and unchecking selects the second,
            // so the tab order in the markup must match these indexes.
            this.tabResultsProc.SelectedIndex = 0;
        }


        /// <summary>
        /// Отработка события при отключении свойства "Результаты рассчитываются с учетом признаков качества"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboxUseFun_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.tabResultsProc.SelectedIndex = 1;
        }

        /// <summary>
        /// Создание новой пробирной матрицы по щелчку кнопки "Добавить"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddSampleMatrix_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Items.Count is one past the last current tab, which is the position of a matrix
            // appended at the end; with 3 matrices the index is 3, the fourth tab.
            this.tabSampleMatrixes.SelectedIndex = tabSampleMatrixes.Items.Count;
        }

        /// <summary>
        /// Создание новой реагентной матрицы по щелчку кнопки "Добавить"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddReagentMatrix_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.tabReagentMatrixes.SelectedIndex = tabReagentMatrixes.Items.Count;
        }

        private void btnAddGraph_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Same end-of-list index as for the matrices: with 2 graphs the index becomes 2, the
            // slot of a third graph.
            this.tabGraphs.SelectedIndex = tabGraphs.Items.Count;
        }
        #region Tab Control Navigation
        private void btnNext_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The bound keeps the index within 0..Count-1; with 5 tabs, Next on index 4 does
            // nothing.
            if (this.tabMethodic.SelectedIndex < this.tabMethodic.Items.Count - 1)
                this.tabMethodic.SelectedIndex += 1;
        }

        private void btnPrev_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Prev on the first tab (index 0) does nothing, so the index never goes negative.
            if (this.tabMethodic.SelectedIndex > 0)
                this.tabMethodic.SelectedIndex -= 1;
        }
        #endregion

        private void dgReactionMix_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {

        }

        private void dgReactionMix_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            // Both row and cell edit endings call the same helper, so the row item sees EndEdit or
            // CancelEdit once per cell and again per row.
            CommitOrCancelEdit(e.Row.Item, e.EditAction);
        }

        private void dgReactionMix_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            CommitOrCancelEdit(e.Row.Item, e.EditAction);
        }

        private void dgChannels_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {

        }

        /// <summary>
        /// Commits or cancels the edited row's item through IEditableObject, so every row in
        /// these grids must implement it.
        /// </summary>
        private void CommitOrCancelEdit(object item, DataGridEditAction EditAction)
        {
            // Only Cancel rolls back; any other edit action ends the edit and keeps the item's
            // changes.
            if (EditAction == DataGridEditAction.Cancel)
            {
                ((IEditableObject)item).CancelEdit();
            }
            else
            {
                ((IEditableObject)item).EndEdit();
            }
        }

        private void dgChannels_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            CommitOrCancelEdit(e.Row.Item, e.EditAction);
        }

        private void dgChannels_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            CommitOrCancelEdit(e.Row.Item, e.EditAction);
        }

        private void dgChannels_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        #region Control Events
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The add-channel command runs on the reaction mix selected in the grid; with no mix
            // selected, or a selected row that is not a vmReactionMixEdit, nothing happens.
            vmReactionMixEdit mix = this.dgReactionMix.SelectedItem as vmReactionMixEdit;
            if (mix != null)
                mix.AddChannelCommand.Execute(null);
        }
        #endregion

        private void btnSelectPrintTemplate1_Click(object sender, RoutedEventArgs e)
        {
            // The filter lists both .rdlc and .rdl files; DefaultExt is appended when a typed name
            // has no extension.
            OpenFileDialog dialog = new OpenFileDialog() { DefaultExt = "rdlc", Filter = "Файлы бланков печати результатов|*.rdlc;*.rdl" };
            // ShowDialog returns a nullable bool, and only true means a file was chosen; a
            // cancelled dialog leaves the text box as it was.
            if (dialog.ShowDialog() == true)
            {
                var VM = this.DataContext as vmMethodicEdit;
                if (VM != null)
                {
                    // The path goes into the text box only while the DataContext is a
                    // vmMethodicEdit, even though the view model itself is not used here.
                    this.txtPrintTemplate1.Text = dialog.FileName;
                }
            }
        }

        private void btnSelectPrintTemplate2_Click(object sender, RoutedEventArgs e)
        {
            // Same file choice as the first template, written into the second template's text box.
            OpenFileDialog dialog = new OpenFileDialog() { DefaultExt = "rdlc", Filter = "Файлы бланков печати результатов|*.rdlc;*.rdl" };
            if (dialog.ShowDialog() == true)
            {
                var VM = this.DataContext as vmMethodicEdit;
                if (VM != null)
                {
                    this.txtPrintTemplate2.Text = dialog.FileName;
                }
            }
        }

        private void NameColumn_PastingCellClipboardContent(object sender, DataGridCellClipboardEventArgs e)
        {

        }

        private void DesignationColumn_PastingCellClipboardContent(object sender, DataGridCellClipboardEventArgs e)
        {

        }

        private void TypeColumn_PastingCellClipboardContent(object sender, DataGridCellClipboardEventArgs e)
        {

        }

        private void ValueColumn_PastingCellClipboardContent(object sender, DataGridCellClipboardEventArgs e)
        {

        }


    }
}
