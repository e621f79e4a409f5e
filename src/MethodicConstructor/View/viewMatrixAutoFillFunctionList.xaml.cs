/*
 * Code-behind with nothing but the constructor that loads the XAML; all behaviour comes from the
 * markup and its data context.
 */
using System.Windows;
using System.Windows.Controls;
using Utilities;
using DataAccess;
using Microsoft.Win32;
using Utilities.MVVM;
using MethodicConstructor.ViewModel;
using ControlLibrary.DataGridExtensions;


namespace MethodicConstructor.View
{
    public partial class viewMatrixAutoFillFunctionList : System.Windows.Controls.UserControl
    {
        public viewMatrixAutoFillFunctionList()
        {
            InitializeComponent();
        }

    }
}
