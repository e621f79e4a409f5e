namespace DataAccess.Entities
{
    /// <summary>
    /// Биоматериал
    /// </summary>
    public class Biomaterial : ActiveRecord<Biomaterial>
    {
        private string designation;
        private string name1;
        private string name2;
        private int systemType;

        #region Столбцы

        /// <summary>
        /// Обозначение
        /// </summary>
        public string Designation
        {
            get { return designation; }
            set { SetValue(ref designation, value, "Designation"); }
        }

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
        /// Системный тип (не 0 - биоматериал нужен системе)
        /// </summary>
        public int SystemType
        {
            get { return systemType; }
            set { SetValue(ref systemType, value, "SystemType"); }
        }

        #endregion
    }
}
