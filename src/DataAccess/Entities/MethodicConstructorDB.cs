using SubSonic.DataProviders;

namespace DataAccess.Entities
{
    /// <summary>
    /// База данных программы: подключение, через которое работают все записи
    /// </summary>
    public class MethodicConstructorDB
    {
        private static DbDataProvider defaultProvider;

        /// <summary>
        /// Подключает базу; исключение, если подключиться не удалось (прежнее подключение остаётся)
        /// </summary>
        public static void Initialize(string connectionString, string providerName)
        {
            DbDataProvider provider = new DbDataProvider(connectionString, providerName);
            using (provider.OpenConnection())
            {
            }
            defaultProvider = provider;
        }

        /// <summary>
        /// Источник данных, заданный Initialize
        /// </summary>
        internal static DbDataProvider DefaultProvider
        {
            get { return defaultProvider; }
        }

        /// <summary>
        /// Источник данных для запросов Select
        /// </summary>
        public DbDataProvider Provider
        {
            get { return defaultProvider; }
        }
    }

    /// <summary>
    /// Схема таблицы методик
    /// </summary>
    public static class MethodicsTable
    {
        /// <summary>
        /// Столбец идентификатора
        /// </summary>
        public static string IdColumn
        {
            get { return RecordMapper.KeyColumn; }
        }
    }
}
