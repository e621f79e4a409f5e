/*
 * Code-behind for a WPF user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace MethodicConstructor.View
{
    public partial class viewFilterFunctionEdit : UserControl
    {
        public viewFilterFunctionEdit()
        {
            InitializeComponent();
        }
    }
}
