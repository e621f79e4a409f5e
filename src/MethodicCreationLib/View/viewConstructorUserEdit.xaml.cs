/*
 * Code-behind for the user editing control: it copies every password box change into the
 * vmConstructorUserEdit held in DataContext, where the save command reads it.
 */
using System.Windows;
using System.Windows.Controls;
using MethodicCreationLib.ViewModel;

namespace MethodicCreationLib.View
{
    public partial class viewConstructorUserEdit : UserControl
    {
        public viewConstructorUserEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PasswordBox не поддерживает привязку, поэтому пароль передаётся в модель здесь
        /// </summary>
        private void pbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as vmConstructorUserEdit;
            // Before the view model is assigned, DataContext may be null or another type, and the
            // change is then dropped.
            if (vm != null)
            {
                vm.Password = pbPassword.Password;
            }
        }
    }
}
