namespace MethodicConstructor.View
{
    /// <summary>
    /// Логика взаимодействия для viewFilterFunctionList.xaml
    /// </summary>
    public partial class viewFilterFunctionList : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Records grid dgRecords and its filters are declared in XAML.
        /// </summary>
        public viewFilterFunctionList()
        {
            InitializeComponent();
        }
    }
}
