/*
 * Links a test to one enumerable value it may take, by their ids. MethodicManager.Remove deletes
 * these rows for all tests of a methodic before it deletes the tests, so no row is left pointing
 * at a removed test.
 */
namespace DataAccess.Entities
{
    /// <summary>
    /// Возможное значение теста методики
    /// </summary>
    public class TestAvailableValue : ActiveRecord<TestAvailableValue>
    {
        private long idTest;
        private long idEnumerableValue;

        #region Столбцы

        /// <summary>
        /// Тест
        /// </summary>
        public long IdTest
        {
            get { return idTest; }
            set { SetValue(ref idTest, value, "IdTest"); }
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

        #region Связанные записи

        /// <summary>
        /// Тест
        /// </summary>
        public Test Test
        {
            // The test is looked up by IdTest on each read.
            get { return Test.SingleOrDefault(o => o.Id == IdTest); }
        }

        #endregion
    }
}
