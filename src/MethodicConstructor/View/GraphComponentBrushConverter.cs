using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using MethodicDescriptionLib;

namespace MethodicConstructor.View
{
    /// <summary>
    /// Кисть цвета компоненты графика. Цвет, заданный кисти (диалог выбора цвета в viewGraphEdit
    /// меняет цвет кисти на месте), записывается обратно в компоненту.
    /// </summary>
    public class GraphComponentBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var component = value as GraphComponentDescription;
            if (component == null)
                return Brushes.Transparent;

            var color = String.IsNullOrEmpty(component.Color)
                ? Colors.Black
                : (Color)ColorConverter.ConvertFromString(component.Color);
            var brush = new SolidColorBrush(color);
            brush.Changed += delegate { component.Color = brush.Color.ToString(CultureInfo.InvariantCulture); };
            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
