// Stand-in for the DeviceDriverLib library: a device model with its channels and measured values.
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DeviceDriverLib
{
    /// <summary>
    /// Модель прибора
    /// </summary>
    [DataContract(IsReference = true)]
    public class DeviceModel
    {
        public DeviceModel()
        {
            Channels = new List<DeviceChannel>();
            MeasuredValuesForPoint = new List<DeviceMeasuredValueDescription>();
            MeasuredValuesForRun = new List<DeviceMeasuredValueDescription>();
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public List<DeviceChannel> Channels { get; set; }

        /// <summary>Значения, измеряемые для каждой точки</summary>
        [DataMember]
        public List<DeviceMeasuredValueDescription> MeasuredValuesForPoint { get; set; }

        /// <summary>Значения, измеряемые для всего запуска</summary>
        [DataMember]
        public List<DeviceMeasuredValueDescription> MeasuredValuesForRun { get; set; }

        /// <summary>
        /// Канал по обозначению; null, если такого канала у прибора нет
        /// </summary>
        public DeviceChannel GetChannelByDesignation(string designation)
        {
            return Channels.Find(o => o.Designation == designation);
        }
    }
}
