// Stand-in for the SubSonic ORM: the data provider, a database reached through the ADO.NET provider
// factory of the given name, that reads, inserts, updates and deletes entity records.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection;

namespace SubSonic.DataProviders
{
    /// <summary>
    /// Источник данных: база, подключаемая через фабрику поставщика ADO.NET (DbProviderFactories)
    /// </summary>
    public class DbDataProvider
    {
        private readonly DbProviderFactory factory;
        private readonly string connectionString;

        public DbDataProvider(string connectionString, string providerName)
        {
            this.factory = DbProviderFactories.GetFactory(providerName);
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Открывает новое подключение к базе; исключение, если подключиться не удалось
        /// </summary>
        public DbConnection OpenConnection()
        {
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
            try
            {
                connection.Open();
            }
            catch
            {
                connection.Dispose();
                throw;
            }
            return connection;
        }

        /// <summary>
        /// Идентификатор в кавычках (PostgreSQL иначе приводит имена к нижнему регистру)
        /// </summary>
        public static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Список параметров @p{first}, @p{first+1}, ... через запятую
        /// </summary>
        public static string Parameters(int first, int count)
        {
            return string.Join(", ", Enumerable.Range(first, count).Select(i => "@p" + i));
        }

        #region Чтение

        /// <summary>
        /// Все строки таблицы класса T в порядке Id
        /// </summary>
        public List<T> Load<T>() where T : new()
        {
            return Query<T>(string.Format("SELECT * FROM {0} ORDER BY {1}", Quote(typeof(T).Name), Quote(RecordMapper.KeyColumn)));
        }

        /// <summary>
        /// Строки, выбранные запросом; values подставляются в параметры @p0, @p1, ...
        /// </summary>
        public List<T> Query<T>(string sql, params object[] values) where T : new()
        {
            List<T> result = new List<T>();
            using (DbConnection connection = OpenConnection())
            using (DbCommand command = CreateCommand(connection, sql, values))
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    result.Add((T)RecordMapper.Read(reader, typeof(T)));
                }
            }
            return result;
        }

        #endregion

        #region Запись

        /// <summary>
        /// Добавляет запись в таблицу её класса; Id, выданный базой, записывается в запись
        /// </summary>
        public void Insert(object record)
        {
            Type type = record.GetType();
            List<PropertyInfo> columns = RecordMapper.GetColumns(type).Where(p => p.Name != RecordMapper.KeyColumn).ToList();
            string sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2}) RETURNING {3}",
                Quote(type.Name), string.Join(", ", columns.Select(p => Quote(p.Name))), Parameters(0, columns.Count), Quote(RecordMapper.KeyColumn));
            object id;
            using (DbConnection connection = OpenConnection())
            using (DbCommand command = CreateCommand(connection, sql, columns.Select(p => p.GetValue(record, null)).ToArray()))
            {
                id = command.ExecuteScalar();
            }
            PropertyInfo key = type.GetProperty(RecordMapper.KeyColumn);
            key.SetValue(record, RecordMapper.FromDbValue(id, key.PropertyType), null);
            RecordMapper.AcceptChanges(record);
        }

        /// <summary>
        /// Записывает данные столбцы записи в строку с её Id (без столбцов - ничего); возвращает число изменённых строк
        /// </summary>
        public int Update(object record, ICollection<string> changedColumns)
        {
            Type type = record.GetType();
            List<PropertyInfo> columns = RecordMapper.GetColumns(type).Where(p => p.Name != RecordMapper.KeyColumn && changedColumns.Contains(p.Name)).ToList();
            if (columns.Count == 0)
            {
                return 0;
            }
            List<object> values = columns.Select(p => p.GetValue(record, null)).ToList();
            values.Add(type.GetProperty(RecordMapper.KeyColumn).GetValue(record, null));
            string sql = string.Format("UPDATE {0} SET {1} WHERE {2} = @p{3}",
                Quote(type.Name), string.Join(", ", columns.Select((p, i) => Quote(p.Name) + " = @p" + i)), Quote(RecordMapper.KeyColumn), columns.Count);
            int count = Execute(sql, values.ToArray());
            RecordMapper.AcceptChanges(record);
            return count;
        }

        /// <summary>
        /// Удаляет строки таблицы с данными Id; возвращает число удалённых строк
        /// </summary>
        public int Delete(string table, IList<long> ids)
        {
            if (ids.Count == 0)
            {
                return 0;
            }
            return Execute(string.Format("DELETE FROM {0} WHERE {1} IN ({2})", Quote(table), Quote(RecordMapper.KeyColumn), Parameters(0, ids.Count)),
                ids.Cast<object>().ToArray());
        }

        /// <summary>
        /// Выполняет команду без выборки; возвращает число затронутых строк
        /// </summary>
        public int Execute(string sql, params object[] values)
        {
            using (DbConnection connection = OpenConnection())
            using (DbCommand command = CreateCommand(connection, sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        #endregion

        private static DbCommand CreateCommand(DbConnection connection, string sql, object[] values)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = "p" + i;
                parameter.Value = RecordMapper.ToDbValue(values[i]);
                command.Parameters.Add(parameter);
            }
            return command;
        }
    }
}
