/*
 * Holds one cell of a matrix result column, stored by DataContractSerializer. Setting
 * AvailableValue copies that value's two texts into TestValue1 and TestValue2 and also raises the
 * change notice for the derived IdAvailableValue. Editing the texts directly leaves AvailableValue
 * as it is.
 */
using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Значение графы результата в строке матрицы
    /// </summary>
    [DataContract(IsReference = true)]
    public class ResultInterpretationMatrixResultValueDescription : DescriptionBase
    {
        private ResultInterpretationMatrixResultColumnDescription matrixResultColumn;
        private EnumerableValueDescription availableValue;
        private string testValue1;
        private string testValue2;
        private bool isError;
        private string errorComment1;
        private string errorComment2;

        [DataMember]
        public ResultInterpretationMatrixResultColumnDescription MatrixResultColumn { get { return matrixResultColumn; } set { Set(ref matrixResultColumn, value, "MatrixResultColumn"); } }

        /// <summary>
        /// Значение перечня. Выбор значения записывает и его тексты в TestValue1 и TestValue2, которые показывает матрица.
        /// </summary>
        [DataMember]
        public EnumerableValueDescription AvailableValue
        {
            get { return availableValue; }
            set
            {
                // Set returns false when the same value is assigned again, so the texts are left
                // alone. For example, after the user changes TestValue1 from "x" to "y",
                // reassigning the same value keeps "y".
                if (Set(ref availableValue, value, "AvailableValue"))
                {
                    // IdAvailableValue has no field or setter of its own, so its notice must be
                    // raised here for bindings to refresh.
                    OnPropertyChanged("IdAvailableValue");
                    // A null value clears both texts.
                    TestValue1 = value != null ? value.Value1 : null;
                    TestValue2 = value != null ? value.Value2 : null;
                }
            }
        }

        /// <summary>Идентификатор значения перечня (следует за AvailableValue)</summary>
        public long? IdAvailableValue
        {
            // This is computed on each read and has no DataMember, so it is rebuilt from
            // availableValue after deserialization.
            get
            {
                if (availableValue == null)
                {
                    return null;
                }
                return availableValue.Id;
            }
        }

        /// <summary>Значение на основном языке</summary>
        [DataMember]
        public string TestValue1 { get { return testValue1; } set { Set(ref testValue1, value, "TestValue1"); } }

        /// <summary>Значение на дополнительном языке</summary>
        [DataMember]
        public string TestValue2 { get { return testValue2; } set { Set(ref testValue2, value, "TestValue2"); } }

        [DataMember]
        public bool IsError { get { return isError; } set { Set(ref isError, value, "IsError"); } }

        /// <summary>Текст ошибки на основном языке</summary>
        [DataMember]
        public string ErrorComment1 { get { return errorComment1; } set { Set(ref errorComment1, value, "ErrorComment1"); } }

        /// <summary>Текст ошибки на дополнительном языке</summary>
        [DataMember]
        public string ErrorComment2 { get { return errorComment2; } set { Set(ref errorComment2, value, "ErrorComment2"); } }
    }
}
