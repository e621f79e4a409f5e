using System.Runtime.Serialization;
using DeviceDriverLib;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Группа совместимости методики и модель её прибора
    /// </summary>
    [DataContract(IsReference = true)]
    public class MethodicCmptGroupDescription : DescriptionBase
    {
        private long id;
        private string name;
        private DeviceModel deviceInfo;

        /// <summary>Идентификатор группы совместимости (MethodicCmptGroup.Id)</summary>
        [DataMember]
        public long Id { get { return id; } set { Set(ref id, value, "Id"); } }

        [DataMember]
        public string Name { get { return name; } set { Set(ref name, value, "Name"); } }

        /// <summary>Модель прибора группы; заполняется при загрузке методики</summary>
        [DataMember]
        public DeviceModel DeviceInfo { get { return deviceInfo; } set { Set(ref deviceInfo, value, "DeviceInfo"); } }
    }
}
