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
        /// Редактор группы значений тестов: наименование группы и отметка входящих в неё значений.
        /// </summary>
        public viewEnumerableValueGroupEdit()
        {
            InitializeComponent();
        }
    }
}
