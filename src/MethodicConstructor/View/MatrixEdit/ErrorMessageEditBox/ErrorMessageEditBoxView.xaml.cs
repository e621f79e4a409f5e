/*
 * Code-behind for an edit box control that moves keyboard focus into its text box as soon as the
 * control has loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace MethodicConstructor.View.MatrixEdit.ErrorMessageEditBox
{
    /// <summary>
    /// Interaction logic for ErrorMessageEditBoxView.xaml
    /// </summary>
    public partial class ErrorMessageEditBoxView : UserControl
    {
        public ErrorMessageEditBoxView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.tbText.Focus();
            e.Handled = true;
        }
    }
}
