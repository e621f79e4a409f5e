namespace MethodicConstructor.ViewModel.MatrixEdit
{
    /// <summary>
    /// Вид источника данных матрицы; у каждого значения два имени
    /// </summary>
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
}
