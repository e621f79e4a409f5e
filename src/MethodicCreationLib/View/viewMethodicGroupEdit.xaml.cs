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
        /// Editor of a method group: Name1, Name2, Save and Close.
        /// </summary>
        public viewMethodicGroupEdit()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
