/*
 * One drawable part of a graph (point, line, polyline or point set) with a designation, two names
 * and a colour string. Graphs hold these parts in GraphDescription.Components.
 */
using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Компонента графика
    /// </summary>
    [DataContract(IsReference = true)]
    public class GraphComponentDescription : DescriptionBase
    {
        private string designation;
        private string name1;
        private string name2;
        private E_GraphComponentType type;
        /// <summary>
        /// The initializer runs only for objects made with new. DataContractSerializer skips
        /// constructors, so a loaded component takes its colour from the XML alone.
        /// </summary>
        private string color = "#FF000000";

        [DataMember]
        public string Designation { get { return designation; } set { Set(ref designation, value, "Designation"); } }

        [DataMember]
        public string Name1 { get { return name1; } set { Set(ref name1, value, "Name1"); } }

        [DataMember]
        public string Name2 { get { return name2; } set { Set(ref name2, value, "Name2"); } }

        [DataMember]
        public E_GraphComponentType Type { get { return type; } set { Set(ref type, value, "Type"); } }

        /// <summary>Цвет в виде "#AARRGGBB" (новая компонента - чёрная)</summary>
        [DataMember]
        public string Color { get { return color; } set { Set(ref color, value, "Color"); } }
    }
}
