/*
 * Code-behind for the methodic list view: pressing Delete in the dgMethodics grid passes the
 * grid's current selection to the view model's remove command, checking CanExecute first.
 */
using System.Windows.Controls;
using System.Windows.Input;
using CommonLib;

namespace MethodicConstructor.View
{
    public partial class viewMethodicList : UserControl
    {
        public viewMethodicList()
        {
            InitializeComponent();
        }

        private void dgMethodics_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Delete)
                {

                    var vm = DataContext as ViewModel.vmMethodicList;
                    // The DataContext may not be a vmMethodicList; the cast then yields null and
                    // the key press is ignored.
                    if (vm != null && vm.RemoveMethodicCommand.CanExecute(dgMethodics.SelectedItems))
                        vm.RemoveMethodicCommand.Execute(dgMethodics.SelectedItems);
                }
            }
            catch (System.Exception ex)
            {
                new UnknownException(ex);
            }
        }
    }
}
