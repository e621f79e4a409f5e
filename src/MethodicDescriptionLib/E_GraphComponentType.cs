namespace MethodicDescriptionLib
{
    /// <summary>
    /// Вид компоненты графика
    /// </summary>
    public enum E_GraphComponentType
    {
        /// <summary>Точка</summary>
        Point = 0,
        /// <summary>Линия</summary>
        Line = 1,
        /// <summary>Ломаная</summary>
        Polyline = 2,
        /// <summary>Набор точек</summary>
        Points = 3
    }
}
