/*
 * A channel of a reaction mix as stored in a methodic: the device channel name, the internal
 * control flag, two binding strings and the Id of the detected test. MakeSourceValue copies all
 * five values into the source value of a matrix column bound to this channel.
 */
using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Канал реакционной смеси. Name - обозначение канала прибора (DeviceChannel.Designation).
    /// </summary>
    [DataContract(IsReference = true)]
    public class ChannelDescription : DescriptionBase
    {
        private string name;
        private bool isVKO;
        private string channelBinding1;
        private string channelBinding2;
        /// <summary>
        /// Null is allowed and is passed on unchanged as IdTestDetecting.
        /// </summary>
        private long? idTest;

        /// <summary>
        /// MethodicDescription.ChannelsSettings merges channels of different mixes by this value.
        /// </summary>
        [DataMember]
        public string Name { get { return name; } set { Set(ref name, value, "Name"); } }

        /// <summary>Канал внутреннего контрольного образца</summary>
        [DataMember]
        public bool IsVKO { get { return isVKO; } set { Set(ref isVKO, value, "IsVKO"); } }

        [DataMember]
        public string ChannelBinding1 { get { return channelBinding1; } set { Set(ref channelBinding1, value, "ChannelBinding1"); } }

        [DataMember]
        public string ChannelBinding2 { get { return channelBinding2; } set { Set(ref channelBinding2, value, "ChannelBinding2"); } }

        /// <summary>Исследование, выявляемое по каналу (TestDescription.Id)</summary>
        [DataMember]
        public long? IdTest { get { return idTest; } set { Set(ref idTest, value, "IdTest"); } }
    }
}
