namespace DataAccess.Entities
{
    /// <summary>
    /// Шаблон проведения анализа (файл шаблона хранится в ресурсе)
    /// </summary>
    public class AnalisysTemplate : ActiveRecord<AnalisysTemplate>, IResourceOwner
    {
        private string name;
        private string deviceModelName;
        private long? idResource;

        #region Столбцы

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name
        {
            get { return name; }
            set { SetValue(ref name, value, "Name"); }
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
        /// Ресурс с файлом шаблона
        /// </summary>
        public long? IdResource
        {
            get { return idResource; }
            set { SetValue(ref idResource, value, "IdResource"); }
        }

        #endregion

        #region Связанные записи

        /// <summary>
        /// Ресурс с файлами (null, если файлов нет)
        /// </summary>
        public Resource Resource
        {
            get { return IdResource == null ? null : Resource.SingleOrDefault(o => o.Id == IdResource.Value); }
        }

        #endregion
    }
}
