using System.Collections.Generic;
using System.Linq;

namespace DataAccess.Entities
{
    /// <summary>
    /// Функция фильтрации результатов
    /// </summary>
    public class FilterFunction : ActiveRecord<FilterFunction>, IResourceOwner
    {
        private string name;
        private string deviceModelName;
        private string classPath;
        private string exePath;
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
        /// Полное имя класса, реализующего IFilterFunction
        /// </summary>
        public string ClassPath
        {
            get { return classPath; }
            set { SetValue(ref classPath, value, "ClassPath"); }
        }

        /// <summary>
        /// Имя файла библиотеки с классом
        /// </summary>
        public string ExePath
        {
            get { return exePath; }
            set { SetValue(ref exePath, value, "ExePath"); }
        }

        /// <summary>
        /// Ресурс с файлами функции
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

        /// <summary>
        /// Параметры функции
        /// </summary>
        public List<FilterFunctionParameter> FilterFunctionParameters
        {
            get { return FilterFunctionParameter.All().Where(o => o.IdFilterFunction == Id).ToList(); }
        }

        #endregion
    }
}
