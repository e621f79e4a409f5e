/*
 * Code-behind whose constructor only loads the control's XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace MethodicConstructor.View
{
    public partial class viewBiomaterialList : UserControl
    {
        public viewBiomaterialList()
        {
            InitializeComponent();
        }
    }
}
