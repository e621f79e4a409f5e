/*
 * Holds one user-edited row of a matrix as two collections: condition cells, each pointing to its
 * column, and result cells. Field initializers build the collections for new rows, and the
 * DataContract serializer, which skips initializers, assigns them through the private setters when
 * reading a row back.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Строка матрицы (хранятся только строки, изменённые пользователем)
    /// </summary>
    [DataContract(IsReference = true)]
    public class ResultInterpretationMatrixRecordDescription : DescriptionBase
    {
        /// <summary>
        /// The i-th cell goes with the i-th condition column, so adding a column means inserting a
        /// cell at the same position in every stored row.
        /// </summary>
        private ObservableCollection<ResultInterpretationMatrixClauseValueDescription> recordClauseValues = new ObservableCollection<ResultInterpretationMatrixClauseValueDescription>();
        private ObservableCollection<ResultInterpretationMatrixResultValueDescription> recordResultValues = new ObservableCollection<ResultInterpretationMatrixResultValueDescription>();

        /// <summary>Значения граф-условий в порядке граф</summary>
        [DataMember]
        public ObservableCollection<ResultInterpretationMatrixClauseValueDescription> RecordClauseValues { get { return recordClauseValues; } private set { recordClauseValues = value; } }

        [DataMember]
        public ObservableCollection<ResultInterpretationMatrixResultValueDescription> RecordResultValues { get { return recordResultValues; } private set { recordResultValues = value; } }
    }
}
