using System.Collections.Generic;
using System.Linq;

namespace DataAccess.Entities
{
    /// <summary>
    /// Функция автоматического заполнения матриц
    /// </summary>
    public class MatrixAutoFillFunction : ActiveRecord<MatrixAutoFillFunction>, IResourceOwner
    {
        private string name;
        private int isForEnumTest;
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
        /// 1 - для тестов-перечислений, 0 - для остальных
        /// </summary>
        public int IsForEnumTest
        {
            get { return isForEnumTest; }
            set { SetValue(ref isForEnumTest, value, "IsForEnumTest"); }
        }

        /// <summary>
        /// Полное имя класса, реализующего IMatrixAutoFill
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
        /// Соответствие кодов функции значениям тестов
        /// </summary>
        public List<MatrixAutoFillEnumValue> MatricesAutoFillEnumValue
        {
            get { return MatrixAutoFillEnumValue.All().Where(o => o.IdMatrixAutoFillFunction == Id).ToList(); }
        }

        #endregion
    }
}
