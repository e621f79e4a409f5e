/*
 * A reaction mix of a methodic with its designation, two names and its channels. MakeSourceValue
 * takes the Designation of a column's mix as MixName.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Реакционная смесь (точка) методики
    /// </summary>
    [DataContract(IsReference = true)]
    public class ReactionMixDescription : DescriptionBase
    {
        private string designation;
        private string name1;
        private string name2;
        private ObservableCollection<ChannelDescription> channels = new ObservableCollection<ChannelDescription>();

        [DataMember]
        public string Designation { get { return designation; } set { Set(ref designation, value, "Designation"); } }

        [DataMember]
        public string Name1 { get { return name1; } set { Set(ref name1, value, "Name1"); } }

        [DataMember]
        public string Name2 { get { return name2; } set { Set(ref name2, value, "Name2"); } }

        /// <summary>
        /// The channel order here sets the order of first appearance used by
        /// MethodicDescription.ChannelsSettings.
        /// </summary>
        [DataMember]
        public ObservableCollection<ChannelDescription> Channels { get { return channels; } private set { channels = value; } }
    }
}
