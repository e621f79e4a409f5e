/*
 * Row view model for the channel grid that reads and writes a ChannelDescription directly, so
 * every edit lands in the description at once. Change notifications come from the description
 * itself, through the handler attached in the constructor. The IEditableObject methods let the
 * grid undo a row edit: BeginEdit snapshots five properties, CancelEdit writes them back through
 * the setters, and EndEdit drops the snapshot and keeps the changes already made.
 */
using System.ComponentModel;
using MethodicDescriptionLib;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Строка таблицы каналов реакционной смеси
    /// </summary>
    public class vmChannelEdit : ViewModelBase, IEditableObject
    {
        #region Fields

        private readonly ChannelDescription channel;
        /// <summary>
        /// Значения на начало правки строки (для её отмены)
        /// </summary>
        private ChannelDescription backup;

        #endregion

        public vmChannelEdit(ChannelDescription channel)
        {
            this.channel = channel;
            // Свойства строки - свойства описания канала: об их изменении сообщает описание
            channel.PropertyChanged += (sender, e) => OnPropertyChanged(e.PropertyName);
        }

        #region Properties

        public ChannelDescription Channel
        {
            get { return channel; }
        }

        /// <summary>
        /// Обозначение канала прибора
        /// </summary>
        public string Name
        {
            get { return channel.Name; }
            set { channel.Name = value; }
        }

        /// <summary>
        /// Канал внутреннего контрольного образца
        /// </summary>
        public bool IsVKO
        {
            get { return channel.IsVKO; }
            set { channel.IsVKO = value; }
        }

        public string ChannelBinding1
        {
            get { return channel.ChannelBinding1; }
            set { channel.ChannelBinding1 = value; }
        }

        public string ChannelBinding2
        {
            get { return channel.ChannelBinding2; }
            set { channel.ChannelBinding2 = value; }
        }

        /// <summary>
        /// Тест методики, выявляемый по каналу (TestDescription.Id)
        /// </summary>
        public long? IdTest
        {
            get { return channel.IdTest; }
            set { channel.IdTest = value; }
        }

        #endregion

        #region IEditableObject

        public void BeginEdit()
        {
            // The snapshot is taken only on the first BeginEdit, so a repeated call during the
            // same edit keeps the original values.
            if (backup == null)
            {
                // Only Name, IsVKO, the two bindings and IdTest are saved; other properties of the
                // description are not restored by CancelEdit.
                backup = new ChannelDescription() { Name = Name, IsVKO = IsVKO, ChannelBinding1 = ChannelBinding1, ChannelBinding2 = ChannelBinding2, IdTest = IdTest };
            }
        }

        public void EndEdit()
        {
            // Nothing needs committing because the setters already wrote the values into the
            // description.
            backup = null;
        }

        public void CancelEdit()
        {
            if (backup != null)
            {
                // Restoring through the setters updates the description, whose notifications
                // refresh the grid.
                Name = backup.Name;
                IsVKO = backup.IsVKO;
                ChannelBinding1 = backup.ChannelBinding1;
                ChannelBinding2 = backup.ChannelBinding2;
                IdTest = backup.IdTest;
                // Cleared so that a second CancelEdit, or one without BeginEdit, does nothing.
                backup = null;
            }
        }

        #endregion
    }
}
