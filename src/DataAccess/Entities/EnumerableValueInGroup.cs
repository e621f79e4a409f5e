/*
 * Links an enumerated value to a value group as a row of two ids, so a group's members are the
 * rows with its IdGroup.
 */
namespace DataAccess.Entities
{
    /// <summary>
    /// Значение в группе значений тестов
    /// </summary>
    public class EnumerableValueInGroup : ActiveRecord<EnumerableValueInGroup>
    {
        private long idGroup;
        private long idEnumerableValue;

        #region Столбцы

        /// <summary>
        /// Группа значений
        /// </summary>
        public long IdGroup
        {
            get { return idGroup; }
            // Moving a saved row to another group marks only this column, so Save updates just
            // IdGroup.
            set { SetValue(ref idGroup, value, "IdGroup"); }
        }

        /// <summary>
        /// Значение
        /// </summary>
        public long IdEnumerableValue
        {
            get { return idEnumerableValue; }
            set { SetValue(ref idEnumerableValue, value, "IdEnumerableValue"); }
        }

        #endregion
    }
}
