/*
 * Defines where a threshold value comes from: a fixed value, a reagent series, or a calculation
 * function. It also holds converters that move this value between enum, int and Russian display
 * text. The TypeConverter attribute ties the enum to E_ThreasholdSourceTypeTypeConverter. Its
 * ConvertTo gives each member a display label, and its ConvertFrom reads back either the member
 * name or that label. SourceTypes lists all members at once, and the IValueConverter maps between
 * int and enum for WPF bindings.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using DataAccess.Enums;

// ReSharper disable once CheckNamespace
namespace DataAccess.Enums
{
    /// <summary>
    /// Code that asks TypeDescriptor for this enum's converter gets
    /// E_ThreasholdSourceTypeTypeConverter through this attribute.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(E_ThreasholdSourceTypeTypeConverter))]
    public enum E_ThreasholdSourceType : int
    {
        // Статическое значение
        StaticValue = 0,

        // Использовать серию данных реагентов
        ReagentsSerie = 1,

        // Рассчитывается согласно функции интерпретации
        CalculationFunction = 2
    }

    public static class ThreasholdSourceType
    {
        /// <summary>
        /// Enum.GetValues returns all three members sorted by value: StaticValue (0), ReagentsSerie
        /// (1), CalculationFunction (2). It builds a new array on each read.
        /// </summary>
        public static Array SourceTypes { get { return Enum.GetValues(typeof(E_ThreasholdSourceType)); } }
    }

    public class E_ThreasholdSourceTypeTypeConverter : TypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Matches the enum member name exactly and case-sensitively, or the display text
                // that ConvertTo produces.
                if ((string) value == E_ThreasholdSourceType.StaticValue.ToString())
                {
                    return E_ThreasholdSourceType.StaticValue;
                }
                if ((string) value == E_ThreasholdSourceType.CalculationFunction.ToString() ||
                    (string) value == (string) ConvertTo(context, culture, E_ThreasholdSourceType.CalculationFunction, typeof(String)))
                {
                    return E_ThreasholdSourceType.CalculationFunction;
                }
                // A string that matches no name or label falls through to StaticValue. So
                // "Значение", an empty string or a typo all give StaticValue rather than an error.
                return ((string) value == E_ThreasholdSourceType.ReagentsSerie.ToString() ||
                        (string) value == (string) ConvertTo(context, culture, E_ThreasholdSourceType.ReagentsSerie, typeof(String)))
                    ? E_ThreasholdSourceType.ReagentsSerie
                    : E_ThreasholdSourceType.StaticValue;
            }
            // Non-string input is unboxed as int, so a boxed int comes back as a number, not as
            // the enum.
            return (int) value;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(String))
            {
                // Every destination type other than string gets the enum value itself back, or
                // its number when an int was requested.
                switch ((E_ThreasholdSourceType)value)
                {
                    case E_ThreasholdSourceType.StaticValue:
                        return "Значение";
                    case E_ThreasholdSourceType.CalculationFunction:
                        return "Функция расчёта";
                    case E_ThreasholdSourceType.ReagentsSerie:
                        return "Параметры серии";
                    // A number with no named member, for example (E_ThreasholdSourceType)5, yields
                    // an empty label.
                    default:
                        return "";
                }
            }
            return destinationType == typeof(int) ? (object) (int) (E_ThreasholdSourceType) value : (E_ThreasholdSourceType) value;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only string and int are advertised as sources, matching the two branches of
            // ConvertFrom.
            return sourceType == typeof(String) || sourceType == typeof(int);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(String) || destinationType == typeof(int);
        }
    }

    public class E_ThreasholdSourceTypeToIntConverter : IValueConverter
    {
        /// <summary>
        /// Casting a boxed int straight to the enum works because the enum's underlying type is
        /// int. ConvertBack unboxes in the other direction.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (E_ThreasholdSourceType) value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int) value;
        }
    }
}
