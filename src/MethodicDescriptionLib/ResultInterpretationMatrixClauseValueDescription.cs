/*
 * Holds one cell of a matrix row for a condition column. The cell names the column it belongs to
 * and carries either an enumerable value (for enumerated tests) or a "+", "-" or "?" text.
 * IdAvailableValue is computed from AvailableValue and is not serialized, so the AvailableValue
 * setter raises its notification whenever Set returns true.
 */
using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Значение графы-условия в строке матрицы: значение перечня или "+", "-", "?" относительно порогов
    /// </summary>
    [DataContract(IsReference = true)]
    public class ResultInterpretationMatrixClauseValueDescription : DescriptionBase
    {
        /// <summary>
        /// When the whole matrix is serialized together, IsReference keeps this the same instance
        /// as the entry in the matrix's ClauseColumns, not a copy.
        /// </summary>
        private ResultInterpretationMatrixClauseColumnDescription matrixClauseColumn;
        private EnumerableValueDescription availableValue;
        private string clauseValue;

        [DataMember]
        public ResultInterpretationMatrixClauseColumnDescription MatrixClauseColumn { get { return matrixClauseColumn; } set { Set(ref matrixClauseColumn, value, "MatrixClauseColumn"); } }

        /// <summary>Значение перечня (для исследования-перечня)</summary>
        [DataMember]
        public EnumerableValueDescription AvailableValue
        {
            get { return availableValue; }
            set
            {
                if (Set(ref availableValue, value, "AvailableValue"))
                {
                    OnPropertyChanged("IdAvailableValue");
                }
            }
        }

        /// <summary>Идентификатор значения перечня (следует за AvailableValue)</summary>
        public long? IdAvailableValue
        {
            get
            {
                // A "+", "-" or "?" cell has no enumerable value and gets null; otherwise the
                // value's Id is returned as a nullable long.
                if (availableValue == null)
                {
                    return null;
                }
                return availableValue.Id;
            }
        }

        /// <summary>"+", "-" или "?"</summary>
        [DataMember]
        public string ClauseValue { get { return clauseValue; } set { Set(ref clauseValue, value, "ClauseValue"); } }
    }
}
