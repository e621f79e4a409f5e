/*
 * Row in a filter function's parameter list. IdFilterFunction links it to its FilterFunction,
 * whose FilterFunctionParameters property selects these rows by that Id. Per-methodic values refer
 * to a parameter through its own Id.
 */
namespace DataAccess.Entities
{
    /// <summary>
    /// Параметр функции фильтрации
    /// </summary>
    public class FilterFunctionParameter : ActiveRecord<FilterFunctionParameter>
    {
        private long idFilterFunction;
        private string name;
        private string designation;

        #region Столбцы

        /// <summary>
        /// Функция фильтрации
        /// </summary>
        public long IdFilterFunction
        {
            get { return idFilterFunction; }
            // Setters go through SetValue, so only columns whose value actually changed are
            // written by an Update.
            set { SetValue(ref idFilterFunction, value, "IdFilterFunction"); }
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
        /// Обозначение для расчётов
        /// </summary>
        public string Designation
        {
            get { return designation; }
            set { SetValue(ref designation, value, "Designation"); }
        }

        #endregion
    }
}
