/*
 * A reagent of a methodic: its designation, two names and its kind (main, calibrator or control),
 * kept in MethodicDescription.Reagents.
 */
using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Реагент методики
    /// </summary>
    [DataContract(IsReference = true)]
    public class ReagentDescription : DescriptionBase
    {
        private string designation;
        private string name1;
        private string name2;
        /// <summary>
        /// Main is 0, so a new reagent, or one loaded without this member, counts as a main
        /// reagent.
        /// </summary>
        private E_ReagentType type;

        [DataMember]
        public string Designation { get { return designation; } set { Set(ref designation, value, "Designation"); } }

        [DataMember]
        public string Name1 { get { return name1; } set { Set(ref name1, value, "Name1"); } }

        [DataMember]
        public string Name2 { get { return name2; } set { Set(ref name2, value, "Name2"); } }

        [DataMember]
        public E_ReagentType Type { get { return type; } set { Set(ref type, value, "Type"); } }
    }
}
