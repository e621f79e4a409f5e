using System.Collections.Generic;

namespace CalculationLib.MatrixAutoFill
{
    /// <summary>
    /// Функция автоматического заполнения матрицы интерпретации результатов.
    /// Реализуется классом во внешней сборке (с открытым конструктором без параметров).
    /// </summary>
    public interface IMatrixAutoFill
    {
        /// <summary>
        /// Рассчитывает значение ячейки результата
        /// </summary>
        /// <param name="sourceValues">Значения граф-условий строки матрицы, в порядке граф</param>
        /// <param name="idTest">Идентификатор исследования графы результата</param>
        /// <returns>Результат; null, если функция не даёт результата</returns>
        ResultValue MakeValue(List<SourceValue> sourceValues, long idTest);
    }
}
