using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Порог графы-условия матрицы
    /// </summary>
    [DataContract(IsReference = true)]
    public class ThreasholdValueDescription : DescriptionBase
    {
        private int sourceType;
        private string value;

        /// <summary>Источник порога: значение DataAccess.Enums.E_ThreasholdSourceType, хранимое как целое</summary>
        [DataMember]
        public int SourceType { get { return sourceType; } set { Set(ref sourceType, value, "SourceType"); } }

        /// <summary>Число для статического значения, иначе обозначение параметра серии или результата функции расчёта</summary>
        [DataMember]
        public string Value { get { return this.value; } set { Set(ref this.value, value, "Value"); } }
    }
}
