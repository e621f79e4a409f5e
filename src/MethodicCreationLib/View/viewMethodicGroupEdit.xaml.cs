using System.Windows;
using System.Windows.Controls;
using MethodicCreationLib.ViewModel;

namespace MethodicCreationLib.View
{
    /// <summary>
    /// Interaction logic for viewMethodicGroupEdit.xaml
    /// </summary>
    public partial class viewMethodicGroupEdit : UserControl
    {
        /// <summary>
        /// Empty placeholder view; the XAML holds only an empty Grid.
        /// </summary>
        public viewMethodicGroupEdit()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
