// Stand-in for the DeviceDriverLib library: the dimension of a measured value.
namespace DeviceDriverLib
{
    /// <summary>
    /// Размерность значения
    /// </summary>
    public enum E_ValueDimension
    {
        /// <summary>Единичное значение</summary>
        BaseDimension = 0,
        ED = 0,

        /// <summary>Одномерный массив</summary>
        Array1 = 1
    }
}
