/*
 * Describes a result interpretation matrix as one serializable graph: its data sources, condition
 * columns, result columns, user-edited rows and the biomaterial tests it yields. Rows refer to
 * columns through their cells, and columns refer to sources, so IsReference = true is needed for
 * the serializer to keep those shared objects as references rather than duplicates. The
 * collections are created in field initializers for new matrices. DataContractSerializer skips
 * constructors and initializers, so after deserialization the collections come only through the
 * private setters, and one missing from the data stays null.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Матрица интерпретации результатов (реагентная или пробирная)
    /// </summary>
    [DataContract(IsReference = true)]
    public class ResultInterpretationMatrixDescription : DescriptionBase
    {
        private long id;
        private string name;
        private ObservableCollection<ResultIntepretationMatrixSourceDescription> sourceData = new ObservableCollection<ResultIntepretationMatrixSourceDescription>();
        private ObservableCollection<ResultInterpretationMatrixClauseColumnDescription> clauseColumns = new ObservableCollection<ResultInterpretationMatrixClauseColumnDescription>();
        private ObservableCollection<ResultInterpretationMatrixResultColumnDescription> resultColumns = new ObservableCollection<ResultInterpretationMatrixResultColumnDescription>();
        private ObservableCollection<ResultInterpretationMatrixRecordDescription> records = new ObservableCollection<ResultInterpretationMatrixRecordDescription>();
        private ObservableCollection<MatrixBiomaterialTestDescription> biomaterialTests = new ObservableCollection<MatrixBiomaterialTestDescription>();

        /// <summary>Идентификатор строки Matrices; 0 - матрица ещё не сохранена</summary>
        [DataMember]
        public long Id { get { return id; } set { Set(ref id, value, "Id"); } }

        [DataMember]
        public string Name { get { return name; } set { Set(ref name, value, "Name"); } }

        /// <summary>Источники данных</summary>
        [DataMember]
        public ObservableCollection<ResultIntepretationMatrixSourceDescription> SourceData { get { return sourceData; } private set { sourceData = value; } }

        /// <summary>
        /// Each column's Index gives its position among condition columns, and every row's
        /// RecordClauseValues follow the same order.
        /// </summary>
        [DataMember]
        public ObservableCollection<ResultInterpretationMatrixClauseColumnDescription> ClauseColumns { get { return clauseColumns; } private set { clauseColumns = value; } }

        /// <summary>
        /// Result columns number themselves separately through their own Index, starting from zero.
        /// </summary>
        [DataMember]
        public ObservableCollection<ResultInterpretationMatrixResultColumnDescription> ResultColumns { get { return resultColumns; } private set { resultColumns = value; } }

        /// <summary>Строки, изменённые пользователем</summary>
        [DataMember]
        public ObservableCollection<ResultInterpretationMatrixRecordDescription> Records { get { return records; } private set { records = value; } }

        /// <summary>Исследования по биоматериалам, для которых матрица даёт результаты</summary>
        [DataMember]
        public ObservableCollection<MatrixBiomaterialTestDescription> BiomaterialTests { get { return biomaterialTests; } private set { biomaterialTests = value; } }
    }
}
