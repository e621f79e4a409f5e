/*
 * Code-behind for the graph editing view, plus two one-way binding converters. Clicking a coloured
 * Border opens the application's shared Windows Forms colour dialog, preset to the border's brush
 * colour, and writes the chosen colour back into that brush. The converters shift a double value
 * left by 20 or 30 units.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using Forms = System.Windows.Forms;

namespace MethodicConstructor.View
{
    /// <summary>
    /// Interaction logic for viewGraphEdit.xaml
    /// </summary>
    public partial class viewGraphEdit
    {
        public viewGraphEdit()
        {
            InitializeComponent();
        }

        private void brdColor_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Only a Border as event source is handled; the dialog still opens when its
                // background is not a SolidColorBrush, but the chosen colour is then discarded.
                var border = e.Source as Border;
                if (border != null)
                {
                    var solidColorBrush = border.Background as System.Windows.Media.SolidColorBrush;
                    if (solidColorBrush != null)
                    {
                        // The dialog works with System.Drawing colours, so the WPF colour is
                        // copied channel by channel, alpha included.
                        App.AppColorDialog.Color = System.Drawing.Color.FromArgb(solidColorBrush.Color.A,
                            solidColorBrush.Color.R, solidColorBrush.Color.G, solidColorBrush.Color.B);
                    }
                    if (App.AppColorDialog.ShowDialog() == Forms.DialogResult.OK)
                    {
                        // The existing brush is changed in place, so every element sharing this
                        // brush instance shows the new colour; Cancel leaves it untouched.
                        if (solidColorBrush != null)
                            solidColorBrush.Color = System.Windows.Media.Color.FromArgb(
                                App.AppColorDialog.Color.A,
                                App.AppColorDialog.Color.R,
                                App.AppColorDialog.Color.G,
                                App.AppColorDialog.Color.B);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are handed to CommonLib.UnknownException instead of escaping the mouse
                // handler.
                new CommonLib.UnknownException(ex);
            }
        }
    }
    /// <summary>
    /// Переводчик линий
    /// </summary>
    public class LineX2Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // For example 150.0 becomes 130.0; any non-double input, null included, returns the
            // integer 0.
            if (value is double)
                return (double)value - 20;
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way binding is supported; writing a value back throws.
            throw new NotSupportedException();
        }
    }

    public class LineX2EditingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Same rule with an offset of 30, so 150.0 becomes 120.0 and a non-double gives 0.
            if (value is double)
                return (double)value - 30;
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
