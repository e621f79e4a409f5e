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
        /// Типы значений тестов методики
        /// </summary>
        public static readonly List<KeyValuePair<E_ValueType, string>> ValueTypes =
            new List<KeyValuePair<E_ValueType, string>>
            {
                new KeyValuePair<E_ValueType, string>(E_ValueType.NumericValue, "Числовой"),
                new KeyValuePair<E_ValueType, string>(E_ValueType.StringValue, "Строковый"),
                new KeyValuePair<E_ValueType, string>(E_ValueType.Enumerated, "Перечислимый"),
                new KeyValuePair<E_ValueType, string>(E_ValueType.QuantitativeCategorial, "Количественно-категориальный")
            };

        /// <summary>
        /// Виды реагентов
        /// </summary>
        public static readonly List<KeyValuePair<E_ReagentType, string>> ReagentTypes =
            new List<KeyValuePair<E_ReagentType, string>>
            {
                new KeyValuePair<E_ReagentType, string>(E_ReagentType.Main, "Основной"),
                new KeyValuePair<E_ReagentType, string>(E_ReagentType.Calibrator, "Калибратор"),
                new KeyValuePair<E_ReagentType, string>(E_ReagentType.Control, "Контроль")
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
