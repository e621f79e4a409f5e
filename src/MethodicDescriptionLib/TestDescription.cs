/*
 * Describes a test of a methodic: its stored Id, designation, two names, value type and, for
 * enumerated and quantitative-categorical tests, the list of allowed values. Matrix cells pick
 * their AvailableValue from such lists, and matrix sources and result columns refer to tests.
 * IsReference = true therefore keeps a single shared instance per test through serialization.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using DeviceDriverLib;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Исследование методики
    /// </summary>
    [DataContract(IsReference = true)]
    public class TestDescription : DescriptionBase
    {
        private long id;
        private string designation;
        private string name1;
        private string name2;
        /// <summary>
        /// Changing TestType leaves AvailableValues untouched, because nothing here ties the two
        /// together.
        /// </summary>
        private E_ValueType testType;
        private ObservableCollection<EnumerableValueDescription> availableValues = new ObservableCollection<EnumerableValueDescription>();

        /// <summary>Идентификатор строки Tests, записанной при сохранении методики</summary>
        [DataMember]
        public long Id { get { return id; } set { Set(ref id, value, "Id"); } }

        [DataMember]
        public string Designation { get { return designation; } set { Set(ref designation, value, "Designation"); } }

        [DataMember]
        public string Name1 { get { return name1; } set { Set(ref name1, value, "Name1"); } }

        [DataMember]
        public string Name2 { get { return name2; } set { Set(ref name2, value, "Name2"); } }

        [DataMember]
        public E_ValueType TestType { get { return testType; } set { Set(ref testType, value, "TestType"); } }

        /// <summary>Доступные значения (для перечислимых и количественно-категориальных исследований)</summary>
        [DataMember]
        public ObservableCollection<EnumerableValueDescription> AvailableValues { get { return availableValues; } private set { availableValues = value; } }
    }
}
