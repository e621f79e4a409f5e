/*
 * Holds one row that links a named result column to a matrix by IdMatrix, with an optional
 * IdMatrixAutoFill reference. Each setter hands the new value and its column name to SetValue.
 * MethodicManager.Remove deletes these rows by IdMatrix before it deletes the matrices themselves.
 */
namespace DataAccess.Entities
{
    /// <summary>
    /// Столбец результата матрицы
    /// </summary>
    public class MatrixResultColumn : ActiveRecord<MatrixResultColumn>
    {
        private long idMatrix;
        private string name;
        private long? idMatrixAutoFill;

        #region Столбцы

        /// <summary>
        /// Матрица
        /// </summary>
        public long IdMatrix
        {
            get { return idMatrix; }
            set { SetValue(ref idMatrix, value, "IdMatrix"); }
        }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name
        {
            get { return name; }
            set { SetValue(ref name, value, "Name"); }
        }

        /// <summary>
        /// Функция автоматического заполнения
        /// </summary>
        public long? IdMatrixAutoFill
        {
            get { return idMatrixAutoFill; }
            set { SetValue(ref idMatrixAutoFill, value, "IdMatrixAutoFill"); }
        }

        #endregion

        #region Связанные записи

        /// <summary>
        /// Матрица
        /// </summary>
        public Matrix Matrix
        {
            // Here Matrix resolves to the type's static SingleOrDefault, not to this same-named
            // property. The lookup runs again on every read, and the getter keeps no cached
            // instance.
            get { return Matrix.SingleOrDefault(o => o.Id == IdMatrix); }
        }

        #endregion
    }
}
