// Stand-in for the CommonLib library: the code-behind of the user list view.
using System.Windows.Controls;

namespace CommonLib
{
    /// <summary>
    /// Представление списка пользователей
    /// </summary>
    public partial class viewUserList : UserControl
    {
        public viewUserList()
        {
            InitializeComponent();
        }
    }
}
