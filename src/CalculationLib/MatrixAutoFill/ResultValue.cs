using System;

namespace CalculationLib.MatrixAutoFill
{
    /// <summary>
    /// Результат функции автозаполнения для одной ячейки матрицы
    /// </summary>
    [Serializable]
    public class ResultValue
    {
        /// <summary>Значение (для перечислимого исследования - код значения функции)</summary>
        public string Value1 { get; set; }

        /// <summary>Второе значение</summary>
        public string Value2 { get; set; }

        public E_ResultCorrectnessType ResultType { get; set; }

        /// <summary>Текст ошибки на основном языке</summary>
        public string ErrorComment1 { get; set; }

        /// <summary>Текст ошибки на дополнительном языке</summary>
        public string ErrorComment2 { get; set; }
    }
}
