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
        private readonly ReactionMixDescription mix;

        public vmReactionMixEdit(ReactionMixDescription mix)
        {
            this.mix = mix;
        }

        public ReactionMixDescription Mix
        {
            get { return mix; }
        }

        /// <summary>
        /// Добавление канала смеси
        /// </summary>
        public ObjectRelayCommand AddChannelCommand
        {
            get { return new ObjectRelayCommand(o => mix.Channels.Add(new ChannelDescription())); }
        }

        public void BeginEdit()
        {
        }

        public void EndEdit()
        {
        }

        public void CancelEdit()
        {
        }
    }
}
