namespace DataAccess.Entities
{
    /// <summary>
    /// Код значения функции автоматического заполнения и значение теста, которому он соответствует
    /// </summary>
    public class MatrixAutoFillEnumValue : ActiveRecord<MatrixAutoFillEnumValue>
    {
        private long idMatrixAutoFillFunction;
        private string valueCode;
        private long idEnumerableValue;

        #region Столбцы

        /// <summary>
        /// Функция автоматического заполнения
        /// </summary>
        public long IdMatrixAutoFillFunction
        {
            get { return idMatrixAutoFillFunction; }
            set { SetValue(ref idMatrixAutoFillFunction, value, "IdMatrixAutoFillFunction"); }
        }

        /// <summary>
        /// Код значения в функции
        /// </summary>
        public string ValueCode
        {
            get { return valueCode; }
            set { SetValue(ref valueCode, value, "ValueCode"); }
        }

        /// <summary>
        /// Значение теста
        /// </summary>
        public long IdEnumerableValue
        {
            get { return idEnumerableValue; }
            set { SetValue(ref idEnumerableValue, value, "IdEnumerableValue"); }
        }

        #endregion

        #region Связанные записи

        /// <summary>
        /// Функция автоматического заполнения
        /// </summary>
        public MatrixAutoFillFunction MatrixAutoFillFunction
        {
            get { return MatrixAutoFillFunction.SingleOrDefault(o => o.Id == IdMatrixAutoFillFunction); }
        }

        #endregion
    }
}
