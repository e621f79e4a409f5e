/*
 * Stores a methodic compatibility group as a table row: names in the primary and secondary
 * language, an analyzer model name and an optional analysis template id. Each setter passes
 * through SetValue, which records changed columns so Save on a saved row writes only those.
 */
namespace DataAccess.Entities
{
    /// <summary>
    /// Группа совместимости методик
    /// </summary>
    public class MethodicCmptGroup : ActiveRecord<MethodicCmptGroup>
    {
        private string name1;
        private string name2;
        private string deviceModelName;
        /// <summary>
        /// Nullable, so a group may be stored without a template; setting null again when it is
        /// already null marks nothing.
        /// </summary>
        private long? idAnalisysTemplate;

        #region Столбцы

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
        /// Модель анализатора
        /// </summary>
        public string DeviceModelName
        {
            get { return deviceModelName; }
            set { SetValue(ref deviceModelName, value, "DeviceModelName"); }
        }

        /// <summary>
        /// Шаблон проведения анализа
        /// </summary>
        public long? IdAnalisysTemplate
        {
            get { return idAnalisysTemplate; }
            set { SetValue(ref idAnalisysTemplate, value, "IdAnalisysTemplate"); }
        }

        #endregion
    }
}
