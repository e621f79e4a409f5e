namespace MethodicDescriptionLib
{
    /// <summary>
    /// Вид реагента
    /// </summary>
    public enum E_ReagentType
    {
        /// <summary>Основной реагент (по нему строятся графы результатов реагентной матрицы)</summary>
        Main = 0,
        /// <summary>Калибратор</summary>
        Calibrator = 1,
        /// <summary>Контрольный образец</summary>
        Control = 2
    }
}
