/*
 * One filter function parameter value of a methodic: the parameter's Id, its designation and a
 * double value, kept in MethodicDescription.FilterFunctionParameterValues.
 */
using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Значение параметра функции фильтрации для методики
    /// </summary>
    [DataContract(IsReference = true)]
    public class FilterFunctionParameterValueDescription : DescriptionBase
    {
        private long idFilterFunctionParameter;
        private string designation;
        private double value;

        /// <summary>Параметр функции фильтрации (FilterFunctionParameter.Id)</summary>
        [DataMember]
        public long IdFilterFunctionParameter { get { return idFilterFunctionParameter; } set { Set(ref idFilterFunctionParameter, value, "IdFilterFunctionParameter"); } }

        /// <summary>Обозначение параметра</summary>
        [DataMember]
        public string Designation { get { return designation; } set { Set(ref designation, value, "Designation"); } }

        /// <summary>
        /// this.value names the field, since plain value is the setter's argument. Set compares
        /// doubles with Equals, so setting NaN over NaN raises no notification.
        /// </summary>
        [DataMember]
        public double Value { get { return this.value; } set { Set(ref this.value, value, "Value"); } }
    }
}
