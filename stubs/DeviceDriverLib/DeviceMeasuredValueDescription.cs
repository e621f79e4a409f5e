// Stand-in for the DeviceDriverLib library: the description of one value a device model measures.
using System.Runtime.Serialization;

namespace DeviceDriverLib
{
    /// <summary>
    /// Описание измеряемого прибором значения (для точки или для всего запуска)
    /// </summary>
    [DataContract(IsReference = true)]
    public class DeviceMeasuredValueDescription
    {
        [DataMember]
        public string Designation { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public E_ValueType ValueType { get; set; }

        [DataMember]
        public E_ValueDimension ValueDimension { get; set; }

        /// <summary>Значение измеряется по каждому каналу</summary>
        [DataMember]
        public bool IsForEachChannel { get; set; }

        /// <summary>Значение измеряется для каждой точки (реакционной смеси)</summary>
        [DataMember]
        public bool IsForEachPoint { get; set; }
    }
}
