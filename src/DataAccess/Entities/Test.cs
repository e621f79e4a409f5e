/*
 * Holds a test of a methodic: a designation, names in two languages and an integer value type,
 * tied to its methodic by IdMethodic. Setters pass each value with its column name to SetValue.
 * MethodicManager.Remove collects test ids by IdMethodic, deletes the TestAvailableValue rows for
 * those ids first, then deletes the tests.
 */
namespace DataAccess.Entities
{
    /// <summary>
    /// Тест методики
    /// </summary>
    public class Test : ActiveRecord<Test>
    {
        private long idMethodic;
        private string designation;
        private string name1;
        private string name2;
        private int testType;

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
        /// Обозначение
        /// </summary>
        public string Designation
        {
            get { return designation; }
            set { SetValue(ref designation, value, "Designation"); }
        }

        /// <summary>
        /// Наименование (основной язык)
        /// </summary>
        public string Name1
        {
            get { return name1; }
            set { SetValue(ref name1, value, "Name1"); }
        }

        /// <summary>
        /// Наименование (дополнительный язык)
        /// </summary>
        public string Name2
        {
            get { return name2; }
            set { SetValue(ref name2, value, "Name2"); }
        }

        /// <summary>
        /// Тип значения теста
        /// </summary>
        public int TestType
        {
            get { return testType; }
            set { SetValue(ref testType, value, "TestType"); }
        }

        #endregion

        #region Связанные записи

        /// <summary>
        /// Методика
        /// </summary>
        public Methodic Methodic
        {
            // Methodic resolves to the type's static SingleOrDefault, not to this property. The
            // match on IdMethodic is looked up again on every read.
            get { return Methodic.SingleOrDefault(o => o.Id == IdMethodic); }
        }

        #endregion
    }
}
