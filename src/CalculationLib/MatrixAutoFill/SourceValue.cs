using System;

namespace CalculationLib.MatrixAutoFill
{
    /// <summary>
    /// Значение графы-условия строки матрицы, передаваемое функции автозаполнения
    /// </summary>
    [Serializable]
    public class SourceValue
    {
        /// <summary>Строковое значение</summary>
        public string StringValue { get; set; }

        /// <summary>Значение относительно порогов ("+", "-", "?"); null для перечислимого значения</summary>
        public ThreasholdResultValue? Value { get; set; }

        /// <summary>Код значения перечня в терминах функции автозаполнения</summary>
        public string EnumValue { get; set; }

        /// <summary>Вид источника значения</summary>
        public E_ValueSourceType ValueSource { get; set; }

        /// <summary>Обозначение источника значения</summary>
        public string ValueName { get; set; }

        /// <summary>Обозначение реакционной смеси (для значений по точкам)</summary>
        public string MixName { get; set; }

        /// <summary>Имя канала (для значений по каналам)</summary>
        public string ChannelName { get; set; }

        /// <summary>Канал внутреннего контрольного образца</summary>
        public bool IsVKO { get; set; }

        public string ChannelBinding1 { get; set; }

        public string ChannelBinding2 { get; set; }

        /// <summary>Исследование, выявляемое по каналу</summary>
        public long? IdTestDetecting { get; set; }
    }
}
