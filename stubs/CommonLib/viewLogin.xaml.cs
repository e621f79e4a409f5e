// Stand-in for the CommonLib library: the code-behind of the sign-in view.
using System.Windows.Controls;

namespace CommonLib
{
    /// <summary>
    /// Представление входа в систему
    /// </summary>
    public partial class viewLogin : UserControl
    {
        public viewLogin()
        {
            InitializeComponent();
        }
    }
}
