/*
 * A graph produced by the result calculation function: a designation, two names and an ordered
 * list of components. MethodicDescription.Graphs holds these graphs.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// График, строящийся функцией расчёта
    /// </summary>
    [DataContract(IsReference = true)]
    public class GraphDescription : DescriptionBase
    {
        private string designation;
        private string name1;
        private string name2;
        private ObservableCollection<GraphComponentDescription> components = new ObservableCollection<GraphComponentDescription>();

        [DataMember]
        public string Designation { get { return designation; } set { Set(ref designation, value, "Designation"); } }

        [DataMember]
        public string Name1 { get { return name1; } set { Set(ref name1, value, "Name1"); } }

        [DataMember]
        public string Name2 { get { return name2; } set { Set(ref name2, value, "Name2"); } }

        /// <summary>
        /// The private setter lets the serializer assign the loaded list. It bypasses Set, so
        /// replacing the list raises no PropertyChanged, while item changes are reported by the
        /// ObservableCollection.
        /// </summary>
        [DataMember]
        public ObservableCollection<GraphComponentDescription> Components { get { return components; } private set { components = value; } }
    }
}
