/*
 * Row of the EnumerableValueGroup table that holds only a name. Its setter marks the column
 * changed, so it is written on the next Save.
 */
namespace DataAccess.Entities
{
    /// <summary>
    /// Группа значений тестов
    /// </summary>
    public class EnumerableValueGroup : ActiveRecord<EnumerableValueGroup>
    {
        private string name;

        #region Столбцы

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name
        {
            get { return name; }
            set { SetValue(ref name, value, "Name"); }
        }

        #endregion
    }
}
