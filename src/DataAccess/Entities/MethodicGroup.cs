namespace DataAccess.Entities
{
    /// <summary>
    /// Группа методик
    /// </summary>
    public class MethodicGroup : ActiveRecord<MethodicGroup>
    {
        private string name1;
        private string name2;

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

        #endregion
    }
}
