/*
 * Wraps one reaction mix description as an editable table row. Designation, Name1 and Name2 pass
 * straight through to the description, and its PropertyChanged is re-raised under the same names.
 * The row keeps a vmChannelEdit collection in step with the description's Channels, and the add
 * and remove commands change both lists together. IEditableObject lets the grid take a snapshot of
 * the three text fields at BeginEdit and put them back on CancelEdit.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using MethodicDescriptionLib;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Строка таблицы реакционных смесей методики
    /// </summary>
    public class vmReactionMixEdit : ViewModelBase, IEditableObject
    {
        #region Fields

        private readonly ReactionMixDescription mix;
        /// <summary>
        /// Parallel to mix.Channels: built from it in the same order, and changed only together
        /// with it by the channel commands.
        /// </summary>
        private readonly ObservableCollection<vmChannelEdit> channels = new ObservableCollection<vmChannelEdit>();
        /// <summary>
        /// Значения на начало правки строки (для её отмены)
        /// </summary>
        private ReactionMixDescription backup;

        #endregion

        public vmReactionMixEdit(ReactionMixDescription mix)
        {
            this.mix = mix;
            // Свойства строки - свойства описания смеси: об их изменении сообщает описание
            mix.PropertyChanged += (sender, e) => OnPropertyChanged(e.PropertyName);
            foreach (ChannelDescription channel in mix.Channels)
            {
                channels.Add(new vmChannelEdit(channel));
            }
        }

        #region Properties

        public ReactionMixDescription Mix
        {
            get { return mix; }
        }

        public string Designation
        {
            get { return mix.Designation; }
            set { mix.Designation = value; }
        }

        public string Name1
        {
            get { return mix.Name1; }
            set { mix.Name1 = value; }
        }

        public string Name2
        {
            get { return mix.Name2; }
            set { mix.Name2 = value; }
        }

        /// <summary>
        /// Каналы смеси
        /// </summary>
        public ObservableCollection<vmChannelEdit> Channels
        {
            get { return channels; }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Добавление канала смеси
        /// </summary>
        public ObjectRelayCommand AddChannelCommand
        {
            get
            {
                return new ObjectRelayCommand(o =>
                {
                    ChannelDescription channel = new ChannelDescription();
                    mix.Channels.Add(channel);
                    channels.Add(new vmChannelEdit(channel));
                });
            }
        }

        /// <summary>
        /// Удаление канала смеси (параметр - vmChannelEdit)
        /// </summary>
        public ObjectRelayCommand RemoveChannelCommand
        {
            get
            {
                return new ObjectRelayCommand(o =>
                {
                    vmChannelEdit channel = (vmChannelEdit)o;
                    // The cast holds because the can-execute check rejects any parameter that is
                    // not a vmChannelEdit. Both the description and the row list are updated so
                    // they stay parallel.
                    mix.Channels.Remove(channel.Channel);
                    channels.Remove(channel);
                }, o => o is vmChannelEdit);
            }
        }

        #endregion

        #region IEditableObject

        public void BeginEdit()
        {
            if (backup == null)
            {
                // Only the first BeginEdit takes a snapshot, so repeated BeginEdit calls during
                // one edit keep the values from its start. Only the three text fields are copied,
                // so CancelEdit does not undo added or removed channels.
                backup = new ReactionMixDescription() { Designation = Designation, Name1 = Name1, Name2 = Name2 };
            }
        }

        public void EndEdit()
        {
            backup = null;
        }

        public void CancelEdit()
        {
            if (backup != null)
            {
                // Restores through the property setters, so the description changes and raises
                // PropertyChanged for each field. backup is then cleared, so a second CancelEdit
                // does nothing.
                Designation = backup.Designation;
                Name1 = backup.Name1;
                Name2 = backup.Name2;
                backup = null;
            }
        }

        #endregion
    }
}
