using System;
using System.ComponentModel;
using System.Globalization;

namespace MethodicConstructor.ViewModel.MatrixEdit
{
    /// <summary>
    /// Вид источника данных матрицы; у каждого значения два имени
    /// </summary>
    [TypeConverter(typeof(E_MatrixSourceTypeConverter))]
    public enum E_MatrixSourceType
    {
        // Измеренное прибором значение
        Device = 0,
        DeviceRecord = Device,

        // Результат функции расчёта
        Parameter = 1,
        FunctionResult = Parameter,

        // Тест методики
        Test = 2,
        Tests = Test
    }

    /// <summary>
    /// Виды источника для выбора в списке, каждый по одному разу
    /// </summary>
    public static class MatrixSourceType
    {
        public static E_MatrixSourceType[] SourceTypes
        {
            get { return new E_MatrixSourceType[] { E_MatrixSourceType.Device, E_MatrixSourceType.Parameter, E_MatrixSourceType.Test }; }
        }
    }

    /// <summary>
    /// Показывает вид источника пользователю по-русски; остальное - как у перечисления
    /// </summary>
    public class E_MatrixSourceTypeConverter : EnumConverter
    {
        public E_MatrixSourceTypeConverter(Type type)
            : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is E_MatrixSourceType)
            {
                switch ((E_MatrixSourceType)value)
                {
                    case E_MatrixSourceType.Device:
                        return "Значение прибора";
                    case E_MatrixSourceType.Parameter:
                        return "Результат расчёта";
                    case E_MatrixSourceType.Test:
                        return "Исследование";
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
