/*
 * Code-behind for a user control whose constructor only loads its XAML-defined layout and adds no
 * other logic.
 */
using System.Windows.Controls;

namespace MethodicConstructor.View
{
    /// <summary>
    /// Логика взаимодействия для viewMatrixAutoFillFunctionEdit.xaml
    /// </summary>
    public partial class viewMatrixAutoFillFunctionEdit : UserControl
    {
        public viewMatrixAutoFillFunctionEdit()
        {
            InitializeComponent();
        }
    }
}
