// Stand-in for the CommonLib library: the view of the settings workspace.
using System.Windows.Controls;

namespace CommonLib
{
    public partial class viewSettingsEdit : UserControl
    {
        public viewSettingsEdit()
        {
            InitializeComponent();
        }
    }
}
