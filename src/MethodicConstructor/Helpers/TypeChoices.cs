using System.Collections.Generic;
using DeviceDriverLib;
using MethodicDescriptionLib;

namespace MethodicConstructor.Helpers
{
    /// <summary>
    /// Значения перечислений с русскими названиями для выпадающих списков
    /// </summary>
    public static class TypeChoices
    {
        /// <summary>
        /// Виды компонент графика
        /// </summary>
        public static readonly List<KeyValuePair<E_GraphComponentType, string>> GraphComponentTypes =
            new List<KeyValuePair<E_GraphComponentType, string>>
            {
                new KeyValuePair<E_GraphComponentType, string>(E_GraphComponentType.Point, "Точка"),
                new KeyValuePair<E_GraphComponentType, string>(E_GraphComponentType.Line, "Линия"),
                new KeyValuePair<E_GraphComponentType, string>(E_GraphComponentType.Polyline, "Ломаная"),
                new KeyValuePair<E_GraphComponentType, string>(E_GraphComponentType.Points, "Набор точек")
            };

        /// <summary>
        /// Типы рассчитываемых исследований (те, что понимает генератор кода расчёта)
        /// </summary>
        public static readonly List<KeyValuePair<E_ValueType, string>> CalculatedTestTypes =
            new List<KeyValuePair<E_ValueType, string>>
            {
                new KeyValuePair<E_ValueType, string>(E_ValueType.NumericValue, "Числовое"),
                new KeyValuePair<E_ValueType, string>(E_ValueType.StringValue, "Строковое"),
                new KeyValuePair<E_ValueType, string>(E_ValueType.Enumerated, "Из перечня")
            };

        /// <summary>
        /// Типы дополнительных результатов функции расчёта и настраиваемых параметров (те, что понимает генератор кода расчёта)
        /// </summary>
        public static readonly List<KeyValuePair<E_ValueType, string>> CalculatedResultTypes =
            new List<KeyValuePair<E_ValueType, string>>
            {
                new KeyValuePair<E_ValueType, string>(E_ValueType.NumericValue, "Числовое"),
                new KeyValuePair<E_ValueType, string>(E_ValueType.StringValue, "Строковое")
            };
    }
}
