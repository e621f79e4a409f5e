using System.Windows;
using System.Windows.Controls;
using DataAccess.Entities;
using MethodicConstructor.ViewModel;

namespace MethodicConstructor.View
{
    /// <summary>
    /// Логика взаимодействия для viewEnumerableValueGroupEdit.xaml
    /// </summary>
    public partial class viewEnumerableValueGroupEdit : UserControl
    {
        /// <summary>
        /// Empty editor shell; the XAML holds only a blank grid.
        /// </summary>
        public viewEnumerableValueGroupEdit()
        {
            InitializeComponent();
        }
    }
}
