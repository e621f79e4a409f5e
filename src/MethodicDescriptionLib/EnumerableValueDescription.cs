using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Значение из справочника значений тестов (доступное значение исследования)
    /// </summary>
    [DataContract(IsReference = true)]
    public class EnumerableValueDescription : DescriptionBase
    {
        private long id;
        private string designation;
        private string value1;
        private string value2;

        /// <summary>Идентификатор значения в справочнике (EnumerableValue.Id)</summary>
        [DataMember]
        public long Id { get { return id; } set { Set(ref id, value, "Id"); } }

        [DataMember]
        public string Designation { get { return designation; } set { Set(ref designation, value, "Designation"); } }

        /// <summary>Значение на основном языке</summary>
        [DataMember]
        public string Value1 { get { return value1; } set { Set(ref value1, value, "Value1"); } }

        /// <summary>Значение на дополнительном языке</summary>
        [DataMember]
        public string Value2 { get { return value2; } set { Set(ref value2, value, "Value2"); } }
    }
}
