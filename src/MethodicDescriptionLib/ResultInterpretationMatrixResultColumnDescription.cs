using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Графа результата матрицы: исследование для реагента (или для образца, если реагента нет)
    /// </summary>
    [DataContract(IsReference = true)]
    public class ResultInterpretationMatrixResultColumnDescription : DescriptionBase
    {
        private ReagentDescription reagent;
        private TestDescription test;
        private int index;
        private long? idMatrixAutoFill;

        /// <summary>Реагент; null в матрице образца</summary>
        [DataMember]
        public ReagentDescription Reagent { get { return reagent; } set { Set(ref reagent, value, "Reagent"); } }

        [DataMember]
        public TestDescription Test { get { return test; } set { Set(ref test, value, "Test"); } }

        /// <summary>Номер графы среди граф результатов, с нуля</summary>
        [DataMember]
        public int Index { get { return index; } set { Set(ref index, value, "Index"); } }

        /// <summary>Функция автозаполнения графы (MatrixAutoFillFunction.Id); null - без автозаполнения</summary>
        [DataMember]
        public long? IdMatrixAutoFill { get { return idMatrixAutoFill; } set { Set(ref idMatrixAutoFill, value, "IdMatrixAutoFill"); } }
    }
}
