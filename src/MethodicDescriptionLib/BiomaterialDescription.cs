/*
 * A serializable reference to one biomaterial: its dictionary Id plus designation and name. Each
 * setter goes through DescriptionBase.Set, so PropertyChanged fires only when a value really
 * changes.
 */
using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Биоматериал, с которым работает методика
    /// </summary>
    [DataContract(IsReference = true)]
    public class BiomaterialDescription : DescriptionBase
    {
        private long id;
        private string designation;
        private string name1;

        /// <summary>Идентификатор в справочнике биоматериалов (Biomaterial.Id)</summary>
        [DataMember]
        public long Id { get { return id; } set { Set(ref id, value, "Id"); } }

        [DataMember]
        public string Designation { get { return designation; } set { Set(ref designation, value, "Designation"); } }

        [DataMember]
        public string Name1 { get { return name1; } set { Set(ref name1, value, "Name1"); } }
    }
}
