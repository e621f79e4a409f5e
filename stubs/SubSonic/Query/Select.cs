// Stand-in for the SubSonic ORM: the query builder Select(provider).From<T>().Where(column).In(values).ToList<T>().
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SubSonic.DataProviders;

namespace SubSonic.Query
{
    /// <summary>
    /// Начало запроса выборки
    /// </summary>
    public class Select
    {
        private readonly DbDataProvider provider;

        public Select(DbDataProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// Выборка из таблицы класса T
        /// </summary>
        public SqlQuery From<T>()
        {
            return new SqlQuery(provider, typeof(T).Name);
        }
    }

    /// <summary>
    /// Запрос выборки из одной таблицы с условиями, соединёнными через AND
    /// </summary>
    public class SqlQuery
    {
        private readonly DbDataProvider provider;
        private readonly string table;
        private readonly List<string> conditions = new List<string>();
        private readonly List<object> values = new List<object>();

        public SqlQuery(DbDataProvider provider, string table)
        {
            this.provider = provider;
            this.table = table;
        }

        /// <summary>
        /// Условие на столбец; задаётся следующим вызовом (In)
        /// </summary>
        public Constraint Where(string columnName)
        {
            return new Constraint(this, columnName);
        }

        /// <summary>
        /// Записи, удовлетворяющие всем условиям, в порядке Id
        /// </summary>
        public List<T> ToList<T>() where T : new()
        {
            string sql = string.Format("SELECT * FROM {0}", DbDataProvider.Quote(table));
            if (conditions.Count > 0)
            {
                sql += " WHERE " + string.Join(" AND ", conditions);
            }
            sql += string.Format(" ORDER BY {0}", DbDataProvider.Quote(RecordMapper.KeyColumn));
            return provider.Query<T>(sql, values.ToArray());
        }

        internal SqlQuery AddIn(string columnName, IEnumerable inValues)
        {
            List<object> list = inValues.Cast<object>().ToList();
            if (list.Count == 0)
            {
                conditions.Add("1 = 0");
            }
            else
            {
                conditions.Add(string.Format("{0} IN ({1})", DbDataProvider.Quote(columnName), DbDataProvider.Parameters(values.Count, list.Count)));
                values.AddRange(list);
            }
            return this;
        }
    }

    /// <summary>
    /// Условие на один столбец запроса
    /// </summary>
    public class Constraint
    {
        private readonly SqlQuery query;
        private readonly string columnName;

        public Constraint(SqlQuery query, string columnName)
        {
            this.query = query;
            this.columnName = columnName;
        }

        /// <summary>
        /// Значение столбца входит в перечисленные
        /// </summary>
        public SqlQuery In(IEnumerable values)
        {
            return query.AddIn(columnName, values);
        }
    }
}
