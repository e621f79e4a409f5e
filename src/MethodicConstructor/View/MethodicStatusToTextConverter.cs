/*
 * Turns the integer status of a methodic into Russian text for display in a one-way binding.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using MethodicDescriptionLib;

namespace MethodicConstructor.View
{
    /// <summary>
    /// Состояние методики (Methodic.Status) в виде текста для списка методик
    /// </summary>
    public class MethodicStatusToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any non-int value, a boxed long included, is passed through unchanged.
            if (!(value is int))
                return value;
            switch ((E_MethodicStatus)(int)value)
            {
                case E_MethodicStatus.Draft:
                    return "В разработке";
                case E_MethodicStatus.CompleteForPublish:
                    return "Готова";
                case E_MethodicStatus.PublishingCompleted:
                    return "На публикации";
                // Unknown status numbers show as the number itself.
                default:
                    return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any binding that writes back through this converter throws.
            throw new NotSupportedException();
        }
    }
}
