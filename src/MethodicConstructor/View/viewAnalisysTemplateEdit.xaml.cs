/*
 * Code-behind for a user control whose constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace MethodicConstructor.View
{
    public partial class viewAnalisysTemplateEdit : UserControl
    {
        public viewAnalisysTemplateEdit()
        {
            InitializeComponent();
        }
    }
}
