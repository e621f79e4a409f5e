// Stand-in for the DeviceDriverLib library: the type of a measured, tested or calculated value.
namespace DeviceDriverLib
{
    /// <summary>
    /// Тип значения. Одно значение носит несколько имён, которыми пользуются разные части программы.
    /// </summary>
    public enum E_ValueType
    {
        /// <summary>Числовое значение</summary>
        NumericValue = 0,
        Numerical = 0,
        Digital = 0,
        Normal = 0,

        /// <summary>Строковое значение</summary>
        StringValue = 1,

        /// <summary>Значение из перечня (справочника значений тестов)</summary>
        Enumerated = 2,
        Enum = 2,
        Threshhold = 2,

        /// <summary>Количественно-категориальное значение (по порогам)</summary>
        QuantitativeCategorial = 3,
    }
}
