/*
 * Holds one possible enumerated test value as a table row: a designation plus its text in the
 * primary and secondary language. Setters go through SetValue, which marks only actually changed
 * columns for Save.
 */
namespace DataAccess.Entities
{
    /// <summary>
    /// Возможное значение тестов
    /// </summary>
    public class EnumerableValue : ActiveRecord<EnumerableValue>
    {
        private string designation;
        private string value1;
        private string value2;

        #region Столбцы

        /// <summary>
        /// Обозначение
        /// </summary>
        public string Designation
        {
            get { return designation; }
            // Setting an equal value marks nothing, so Save skips this column.
            set { SetValue(ref designation, value, "Designation"); }
        }

        /// <summary>
        /// Значение (основной язык)
        /// </summary>
        public string Value1
        {
            get { return value1; }
            set { SetValue(ref value1, value, "Value1"); }
        }

        /// <summary>
        /// Значение (дополнительный язык)
        /// </summary>
        public string Value2
        {
            get { return value2; }
            set { SetValue(ref value2, value, "Value2"); }
        }

        #endregion
    }
}
