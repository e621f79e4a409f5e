/*
 * Holds one configurable parameter of a methodic as a designation, two names and an E_ValueType.
 * Instances live in MethodicDescription.ConfigurableParameters and are saved with it by
 * DataContractSerializer.
 */
using System.Runtime.Serialization;
using DeviceDriverLib;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Настраиваемый параметр методики (параметр серии реагентов)
    /// </summary>
    [DataContract(IsReference = true)]
    public class ConfigurableParameterDescription : DescriptionBase
    {
        private string designation;
        private string name1;
        private string name2;
        /// <summary>
        /// Stays at 0 of E_ValueType until it is set or loaded.
        /// </summary>
        private E_ValueType parameterType;

        [DataMember]
        public string Designation { get { return designation; } set { Set(ref designation, value, "Designation"); } }

        [DataMember]
        public string Name1 { get { return name1; } set { Set(ref name1, value, "Name1"); } }

        [DataMember]
        public string Name2 { get { return name2; } set { Set(ref name2, value, "Name2"); } }

        [DataMember]
        public E_ValueType ParameterType { get { return parameterType; } set { Set(ref parameterType, value, "ParameterType"); } }
    }
}
