namespace CalculationLib.MatrixAutoFill
{
    /// <summary>
    /// Вид источника значения графы-условия
    /// </summary>
    public enum E_ValueSourceType
    {
        /// <summary>Значение, измеренное прибором</summary>
        Device,
        /// <summary>Исследование</summary>
        Test,
        /// <summary>Результат функции расчёта</summary>
        Parameter
    }
}
