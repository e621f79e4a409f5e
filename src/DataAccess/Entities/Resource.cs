namespace DataAccess.Entities
{
    /// <summary>
    /// Ресурс: набор файлов на файловом сервере (папка files/<Id>)
    /// </summary>
    public class Resource : ActiveRecord<Resource>
    {
        private string name;

        #region Столбцы

        /// <summary>
        /// Имена файлов через запятую
        /// </summary>
        public string Name
        {
            get { return name; }
            set { SetValue(ref name, value, "Name"); }
        }

        #endregion
    }
}
