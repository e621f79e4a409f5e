/*
 * Code-behind for the analysis template list view; its constructor only loads the markup-defined
 * content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using CommonLib;
using ControlLibrary;
using DataAccess.Entities;
using MethodicConstructor.Properties;
using Button = System.Windows.Controls.Button;
using Color = System.Windows.Media.Color;

namespace MethodicConstructor.View
{
    public partial class viewAnalisysTemplateList
    {
        public viewAnalisysTemplateList()
        {
            InitializeComponent();
        }
    }
}
