namespace CalculationLib.MatrixAutoFill
{
    /// <summary>
    /// Корректность результата
    /// </summary>
    public enum E_ResultCorrectnessType
    {
        /// <summary>Результат корректен</summary>
        Correct,
        /// <summary>Ошибка</summary>
        Error
    }
}
