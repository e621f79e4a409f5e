using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Графа-условие матрицы: источник данных для смеси и/или канала
    /// </summary>
    [DataContract(IsReference = true)]
    public class ResultInterpretationMatrixClauseColumnDescription : DescriptionBase
    {
        private ResultIntepretationMatrixSourceDescription matrixSource;
        private ThreasholdValueDescription positiveThreasholdValue;
        private ThreasholdValueDescription negativeThreasholdValue;
        private ReactionMixDescription reactionMix;
        private ChannelDescription channel;
        private string channelName;
        private int index;

        [DataMember]
        public ResultIntepretationMatrixSourceDescription MatrixSource { get { return matrixSource; } set { Set(ref matrixSource, value, "MatrixSource"); } }

        /// <summary>Положительный порог; null, если не используется</summary>
        [DataMember]
        public ThreasholdValueDescription PositiveThreasholdValue { get { return positiveThreasholdValue; } set { Set(ref positiveThreasholdValue, value, "PositiveThreasholdValue"); } }

        /// <summary>Отрицательный порог; null, если не используется</summary>
        [DataMember]
        public ThreasholdValueDescription NegativeThreasholdValue { get { return negativeThreasholdValue; } set { Set(ref negativeThreasholdValue, value, "NegativeThreasholdValue"); } }

        /// <summary>Смесь (для источника по точкам)</summary>
        [DataMember]
        public ReactionMixDescription ReactionMix { get { return reactionMix; } set { Set(ref reactionMix, value, "ReactionMix"); } }

        /// <summary>Канал смеси (для источника по точкам и каналам)</summary>
        [DataMember]
        public ChannelDescription Channel { get { return channel; } set { Set(ref channel, value, "Channel"); } }

        /// <summary>Имя канала (для источника только по каналам)</summary>
        [DataMember]
        public string ChannelName { get { return channelName; } set { Set(ref channelName, value, "ChannelName"); } }

        /// <summary>Номер графы среди граф-условий, с нуля</summary>
        [DataMember]
        public int Index { get { return index; } set { Set(ref index, value, "Index"); } }
    }
}
