/*
 * Code-behind for a WPF user control that does nothing beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace MethodicConstructor.View
{
    public partial class viewBiomaterialEdit : UserControl
    {
        public viewBiomaterialEdit()
        {
            InitializeComponent();
        }
    }
}
