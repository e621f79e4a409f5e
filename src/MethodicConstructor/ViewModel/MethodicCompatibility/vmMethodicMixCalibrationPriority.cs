using System.Collections.Generic;
using DataAccess.Entities;
using DeviceDriverLib;
using MethodicDescriptionLib;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel.MethodicCompatibility
{
    /// <summary>
    /// Строка приоритетов калибровки: реакционная смесь методики и её каналы по обозначениям каналов прибора
    /// </summary>
    public class vmMethodicMixCalibrationPriority : ViewModelBase
    {
        #region Данные

        private readonly Methodic methodic;
        private readonly ReactionMixDescription mix;

        /// <summary>
        /// Строки Channel этой методики и смеси
        /// </summary>
        private readonly List<Channel> mixChannels;

        private Dictionary<string, vmChannelCalibrationPriority> channels = new Dictionary<string, vmChannelCalibrationPriority>();

        #endregion

        #region Конструктор

        public vmMethodicMixCalibrationPriority(Methodic methodic, ReactionMixDescription mix, List<Channel> mixChannels)
        {
            this.methodic = methodic;
            this.mix = mix;
            this.mixChannels = mixChannels;
        }

        #endregion

        #region Свойства

        public Methodic Methodic
        {
            get { return methodic; }
        }

        public ReactionMixDescription Mix
        {
            get { return mix; }
        }

        /// <summary>
        /// Каналы по обозначению канала прибора; канал, которого нет у смеси, не используется
        /// </summary>
        public Dictionary<string, vmChannelCalibrationPriority> Channels
        {
            get { return channels; }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Builds one entry per channel of the device model, so every column finds its key
        /// </summary>
        public void SetDeviceModel(DeviceModel deviceModel)
        {
            channels = new Dictionary<string, vmChannelCalibrationPriority>();
            if (deviceModel != null)
            {
                foreach (DeviceChannel deviceChannel in deviceModel.Channels)
                {
                    vmChannelCalibrationPriority priority = new vmChannelCalibrationPriority();
                    priority.Channel = mixChannels.Find(o => o.ChannelDesignation == deviceChannel.Designation);
                    channels[deviceChannel.Designation] = priority;
                }
            }
            OnPropertyChanged<vmMethodicMixCalibrationPriority>(o => o.Channels);
        }

        /// <summary>
        /// Сохранение приоритетов каналов
        /// </summary>
        public void Save()
        {
            foreach (vmChannelCalibrationPriority priority in channels.Values)
            {
                priority.Save();
            }
        }

        #endregion
    }
}
