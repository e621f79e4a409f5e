// Stand-in for the DeviceDriverLib library: one optical channel of a device model.
using System.Runtime.Serialization;

namespace DeviceDriverLib
{
    /// <summary>
    /// Канал прибора. Designation служит именем свойства в генерируемом коде, Name - ключом канала в данных прибора.
    /// </summary>
    [DataContract(IsReference = true)]
    public class DeviceChannel
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Designation { get; set; }
    }
}
