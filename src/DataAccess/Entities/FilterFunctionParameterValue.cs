/*
 * Text value that a methodic gives one filter function parameter. MethodicController deletes all
 * of a methodic's rows on each save and inserts fresh ones, writing numbers with the invariant
 * culture.
 */
namespace DataAccess.Entities
{
    /// <summary>
    /// Значение параметра функции фильтрации в методике
    /// </summary>
    public class FilterFunctionParameterValue : ActiveRecord<FilterFunctionParameterValue>
    {
        private long idMethodic;
        private long idFilterFunctionParameter;
        /// <summary>
        /// The field name differs from the property; SetValue is passed "Value", and that is the
        /// column name recorded as changed for Save.
        /// </summary>
        private string parameterValue;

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
        /// Параметр функции фильтрации
        /// </summary>
        public long IdFilterFunctionParameter
        {
            get { return idFilterFunctionParameter; }
            set { SetValue(ref idFilterFunctionParameter, value, "IdFilterFunctionParameter"); }
        }

        /// <summary>
        /// Значение
        /// </summary>
        public string Value
        {
            get { return parameterValue; }
            set { SetValue(ref parameterValue, value, "Value"); }
        }

        #endregion
    }
}
