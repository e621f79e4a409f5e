/*
 * One row per reagent or sample matrix of a methodic. MethodicController keeps the rows whose Id
 * matches the description and deletes the rest.
 */
namespace DataAccess.Entities
{
    /// <summary>
    /// Матрица методики
    /// </summary>
    public class Matrix : ActiveRecord<Matrix>
    {
        private long idMethodic;
        private string name;

        #region Столбцы

        /// <summary>
        /// Методика
        /// </summary>
        public long IdMethodic
        {
            get { return idMethodic; }
            set { SetValue(ref idMethodic, value, "IdMethodic"); }
        }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name
        {
            get { return name; }
            set { SetValue(ref name, value, "Name"); }
        }

        #endregion

        #region Связанные записи

        /// <summary>
        /// Методика
        /// </summary>
        public Methodic Methodic
        {
            // Reads the whole Methodic table on each access and returns the row with IdMethodic,
            // or null if there is none.
            get { return Methodic.SingleOrDefault(o => o.Id == IdMethodic); }
        }

        #endregion
    }
}
