/*
 * Describes one extra result of a calculation function as a serializable object: its designation,
 * two names, value type and three independent flags for whether the result is computed per sample,
 * per reaction mix and per channel. Every setter passes through the base Set helper with the
 * property name as a string, so renaming a property means changing that string as well.
 * IsReference = true keeps a shared instance as one reference when serialized, which matters
 * because matrix sources point at these objects.
 */
using System.Runtime.Serialization;
using DeviceDriverLib;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Дополнительный результат функции расчёта
    /// </summary>
    [DataContract(IsReference = true)]
    public class ResultCalculationFunctionResultDescription : DescriptionBase
    {
        private string designation;
        private string name1;
        private string name2;
        private E_ValueType parameterType;
        private bool isForEachSample;
        /// <summary>
        /// A matrix source reads this flag and the channel flag below to decide its own scope, but
        /// only when it has no device value.
        /// </summary>
        private bool isForEachPoint;
        private bool isForEachChannel;

        [DataMember]
        public string Designation { get { return designation; } set { Set(ref designation, value, "Designation"); } }

        [DataMember]
        public string Name1 { get { return name1; } set { Set(ref name1, value, "Name1"); } }

        [DataMember]
        public string Name2 { get { return name2; } set { Set(ref name2, value, "Name2"); } }

        [DataMember]
        public E_ValueType ParameterType { get { return parameterType; } set { Set(ref parameterType, value, "ParameterType"); } }

        /// <summary>Результат рассчитывается для каждого образца</summary>
        [DataMember]
        public bool IsForEachSample { get { return isForEachSample; } set { Set(ref isForEachSample, value, "IsForEachSample"); } }

        /// <summary>Результат рассчитывается для каждой реакционной смеси</summary>
        [DataMember]
        public bool IsForEachPoint { get { return isForEachPoint; } set { Set(ref isForEachPoint, value, "IsForEachPoint"); } }

        /// <summary>Результат рассчитывается для каждого канала</summary>
        [DataMember]
        public bool IsForEachChannel { get { return isForEachChannel; } set { Set(ref isForEachChannel, value, "IsForEachChannel"); } }
    }
}
