namespace DataAccess.Enums
{
    /// <summary>
    /// The values are stored as integers, so existing numbers must not be renumbered.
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
}
