/*
 * WPF user control code-behind whose constructor only loads the layout declared in its XAML
 * markup.
 */
namespace MethodicConstructor.View
{
    using System.Windows;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// Interaction logic for viewPointGraphComponent.xaml
    /// </summary>
    public partial class viewPointGraphComponent : System.Windows.Controls.UserControl
    {
        
        public viewPointGraphComponent()
        {
            // Without this call, the elements declared in the markup are never created.
            this.InitializeComponent();
        }
    }
}
