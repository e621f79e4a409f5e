/*
 * Holds a methodic row: names in two languages, an integer status, optional references to a group,
 * a compatibility group and a filter function, and a full description. Each setter passes the
 * value and its column name to SetValue. MethodicManager.Remove uses a methodic's Id to delete the
 * rows of other tables tied to it, then deletes the methodic itself.
 */
namespace DataAccess.Entities
{
    /// <summary>
    /// Методика
    /// </summary>
    public class Methodic : ActiveRecord<Methodic>
    {
        private string name1;
        private string name2;
        private int status;
        private long? idMethodicGroup;
        private long? idMethodicCmptGroup;
        private long? idFilterFunction;
        private string description;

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
        /// Статус (MethodicDescriptionLib.E_MethodicStatus)
        /// </summary>
        public int Status
        {
            // MethodicStatusToTextConverter casts this value to E_MethodicStatus for display.
            // Numbers outside the three statuses it names are shown as the raw number.
            get { return status; }
            set { SetValue(ref status, value, "Status"); }
        }

        /// <summary>
        /// Группа методик
        /// </summary>
        public long? IdMethodicGroup
        {
            // This is nullable, so a methodic may belong to no group.
            get { return idMethodicGroup; }
            set { SetValue(ref idMethodicGroup, value, "IdMethodicGroup"); }
        }

        /// <summary>
        /// Группа совместимости
        /// </summary>
        public long? IdMethodicCmptGroup
        {
            get { return idMethodicCmptGroup; }
            set { SetValue(ref idMethodicCmptGroup, value, "IdMethodicCmptGroup"); }
        }

        /// <summary>
        /// Функция фильтрации результатов
        /// </summary>
        public long? IdFilterFunction
        {
            get { return idFilterFunction; }
            set { SetValue(ref idFilterFunction, value, "IdFilterFunction"); }
        }

        /// <summary>
        /// Полное описание методики (XML)
        /// </summary>
        public string Description
        {
            get { return description; }
            set { SetValue(ref description, value, "Description"); }
        }

        #endregion

        public override string ToString()
        {
            // Lists and text fields that show the object get Name1, which is null if it was never
            // set.
            return Name1;
        }
    }
}
