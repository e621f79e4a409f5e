using System.Linq.Expressions;
using DataAccess.Entities;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel.MethodicCompatibility
{
    /// <summary>
    /// ViewModel канала в приоритетах калибровочных каналов
    /// </summary>
    public class vmChannelCalibrationPriority : ViewModelBase
    {
        #region Данные

        /// <summary>
        /// Канал
        /// </summary>
        private Channel channel;

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор viewModel канала в приоритетах калибровочных каналов
        /// </summary>
        public vmChannelCalibrationPriority()
        {

        }

        #endregion

        #region Свойства

        /// <summary>
        /// Признак, что канал используется
        /// </summary>
        public bool IsUse
        {
            // A priority slot counts as used exactly when a channel is assigned; there is no
            // separate flag to keep in sync.
            get
            {
                return Channel != null;
            }
        }

        /// <summary>
        /// Канал
        /// </summary>
        public Channel Channel
        {
            get { return channel; }
            set 
            { 
                channel = value;
                OnPropertyChanged(o => o.Channel);
                // IsUse is derived from Channel, so it must be raised whenever Channel changes or
                // bindings to it go stale.
                OnPropertyChanged(o => o.IsUse);
            }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Сохранение изменений
        /// </summary>
        public void Save()
        {
            // Saves only an assigned channel that has unsaved changes; an empty slot does nothing.
            if (channel != null && channel.IsDirty())
            {
                channel.Save();
            }
        }

        #endregion
    }
}
