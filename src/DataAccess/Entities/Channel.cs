namespace DataAccess.Entities
{
    /// <summary>
    /// Канал смеси методики и его приоритет калибровки
    /// </summary>
    public class Channel : ActiveRecord<Channel>
    {
        private long idMethodic;
        private string mixDesignation;
        private string channelDesignation;
        private int calibrationPriority;

        #region Столбцы

        /// <summary>
        /// Методика
        /// </summary>
        public long IdMethodic
        {
            get { return idMethodic; }
            set { SetValue(ref idMethodic, value, "IdMethodic"); }
        }

        /// <summary>
        /// Обозначение реакционной смеси
        /// </summary>
        public string MixDesignation
        {
            get { return mixDesignation; }
            set { SetValue(ref mixDesignation, value, "MixDesignation"); }
        }

        /// <summary>
        /// Обозначение канала анализатора
        /// </summary>
        public string ChannelDesignation
        {
            get { return channelDesignation; }
            set { SetValue(ref channelDesignation, value, "ChannelDesignation"); }
        }

        /// <summary>
        /// Приоритет калибровки (0..1000)
        /// </summary>
        public int CalibrationPriority
        {
            get { return calibrationPriority; }
            set { SetValue(ref calibrationPriority, value, "CalibrationPriority"); }
        }

        #endregion
    }
}
