/*
 * Root of a methodic description. It holds the main settings; the lists of biomaterials, tests,
 * reaction mixes, reagents, parameters and graphs; the result calculation function; the filter
 * parameter values; and both kinds of matrix. Each value property writes through
 * DescriptionBase.Set and so notifies only on change, while each list is an ObservableCollection
 * with a private setter. ChannelsSettings is not a data member: it is rebuilt from the reaction
 * mixes on every read and is never stored.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Полное описание методики. Хранится как XML (DataContractSerializer с сохранением ссылок)
    /// в строке Methodics и служит содержимым пакетов экспорта.
    /// </summary>
    [DataContract(IsReference = true)]
    public class MethodicDescription : DescriptionBase
    {
        #region Fields
        private string name1;
        private string name2;
        /// <summary>
        /// Field initializers give a new description a non-null group, a non-null function and
        /// empty lists. DataContractSerializer does not run them, so a loaded description gets
        /// these objects only from the XML.
        /// </summary>
        private MethodicCmptGroupDescription methodicCmptGroup = new MethodicCmptGroupDescription();
        private ObservableCollection<BiomaterialDescription> biomaterials = new ObservableCollection<BiomaterialDescription>();
        private ObservableCollection<TestDescription> tests = new ObservableCollection<TestDescription>();
        private ObservableCollection<ReactionMixDescription> reactionMixes = new ObservableCollection<ReactionMixDescription>();
        private ObservableCollection<ReagentDescription> reagents = new ObservableCollection<ReagentDescription>();
        private ObservableCollection<ConfigurableParameterDescription> configurableParameters = new ObservableCollection<ConfigurableParameterDescription>();
        private string printTemplate1;
        private string printTemplate2;
        /// <summary>
        /// Both flags are false for a new description and for a loaded one whose XML lacks them.
        /// </summary>
        private bool isAllowReuseCalibration;
        private bool isUseQualityFlags;
        private ObservableCollection<GraphDescription> graphs = new ObservableCollection<GraphDescription>();
        private ResultCalculationFunctionDescription resultCalculationFunction = new ResultCalculationFunctionDescription();
        private ObservableCollection<FilterFunctionParameterValueDescription> filterFunctionParameterValues = new ObservableCollection<FilterFunctionParameterValueDescription>();
        private ObservableCollection<ResultInterpretationMatrixDescription> reagentMatrices = new ObservableCollection<ResultInterpretationMatrixDescription>();
        private ObservableCollection<ResultInterpretationMatrixDescription> sampleMatrices = new ObservableCollection<ResultInterpretationMatrixDescription>();
        #endregion

        #region Main settings
        /// <summary>Название на основном языке</summary>
        [DataMember]
        public string Name1 { get { return name1; } set { Set(ref name1, value, "Name1"); } }

        /// <summary>Название на дополнительном языке</summary>
        [DataMember]
        public string Name2 { get { return name2; } set { Set(ref name2, value, "Name2"); } }

        /// <summary>Группа совместимости; её DeviceInfo - модель прибора</summary>
        [DataMember]
        public MethodicCmptGroupDescription MethodicCmptGroup { get { return methodicCmptGroup; } set { Set(ref methodicCmptGroup, value, "MethodicCmptGroup"); } }

        /// <summary>
        /// Collection setters are private so the serializer can assign loaded lists. They bypass
        /// Set, so replacing a list raises no PropertyChanged, and callers change the contents
        /// through the collection itself.
        /// </summary>
        [DataMember]
        public ObservableCollection<BiomaterialDescription> Biomaterials { get { return biomaterials; } private set { biomaterials = value; } }

        /// <summary>Бланк печати результатов на основном языке (путь или имя файла)</summary>
        [DataMember]
        public string PrintTemplate1 { get { return printTemplate1; } set { Set(ref printTemplate1, value, "PrintTemplate1"); } }

        /// <summary>Бланк печати результатов на дополнительном языке</summary>
        [DataMember]
        public string PrintTemplate2 { get { return printTemplate2; } set { Set(ref printTemplate2, value, "PrintTemplate2"); } }

        /// <summary>Разрешено повторное использование калибровки</summary>
        [DataMember]
        public bool IsAllowReuseCalibration { get { return isAllowReuseCalibration; } set { Set(ref isAllowReuseCalibration, value, "IsAllowReuseCalibration"); } }

        /// <summary>Результаты рассчитываются с учетом признаков качества</summary>
        [DataMember]
        public bool IsUseQualityFlags { get { return isUseQualityFlags; } set { Set(ref isUseQualityFlags, value, "IsUseQualityFlags"); } }
        #endregion

        #region Content
        /// <summary>
        /// ResultCalculationFunction.CalculatedTests may point at these same objects, and
        /// IsReference serialization keeps such objects shared after loading.
        /// </summary>
        [DataMember]
        public ObservableCollection<TestDescription> Tests { get { return tests; } private set { tests = value; } }

        /// <summary>
        /// Each mix owns its channels; ChannelsSettings reads them from here.
        /// </summary>
        [DataMember]
        public ObservableCollection<ReactionMixDescription> ReactionMixes { get { return reactionMixes; } private set { reactionMixes = value; } }

        /// <summary>
        /// Каналы методики: по одному на каждое имя канала её реакционных смесей, в порядке появления
        /// </summary>
        public List<ChannelSettingsDescription> ChannelsSettings
        {
            // Builds a new list on each read, so the result follows the current mixes and edits to
            // the returned list or objects are not kept. A name is added only on its first
            // appearance: mixes A {FAM, HEX} and B {FAM, ROX} give FAM, HEX, ROX.
            get
            {
                List<ChannelSettingsDescription> result = new List<ChannelSettingsDescription>();
                foreach (ReactionMixDescription mix in reactionMixes)
                {
                    foreach (ChannelDescription channel in mix.Channels)
                    {
                        // A linear search for each channel makes this quadratic in the number of
                        // distinct names. A null Name counts as one name like any other.
                        if (!result.Exists(o => o.ChannelName == channel.Name))
                        {
                            result.Add(new ChannelSettingsDescription() { ChannelName = channel.Name });
                        }
                    }
                }
                return result;
            }
        }

        [DataMember]
        public ObservableCollection<ReagentDescription> Reagents { get { return reagents; } private set { reagents = value; } }

        [DataMember]
        public ObservableCollection<ConfigurableParameterDescription> ConfigurableParameters { get { return configurableParameters; } private set { configurableParameters = value; } }

        [DataMember]
        public ObservableCollection<GraphDescription> Graphs { get { return graphs; } private set { graphs = value; } }

        /// <summary>
        /// Unlike the lists, the whole function object can be replaced, and doing so raises
        /// PropertyChanged through Set.
        /// </summary>
        [DataMember]
        public ResultCalculationFunctionDescription ResultCalculationFunction { get { return resultCalculationFunction; } set { Set(ref resultCalculationFunction, value, "ResultCalculationFunction"); } }

        /// <summary>Значения параметров функции фильтрации методики</summary>
        [DataMember]
        public ObservableCollection<FilterFunctionParameterValueDescription> FilterFunctionParameterValues { get { return filterFunctionParameterValues; } private set { filterFunctionParameterValues = value; } }

        /// <summary>Реагентные матрицы</summary>
        [DataMember]
        public ObservableCollection<ResultInterpretationMatrixDescription> ReagentMatrices { get { return reagentMatrices; } private set { reagentMatrices = value; } }

        /// <summary>Пробирные матрицы (матрицы образца)</summary>
        [DataMember]
        public ObservableCollection<ResultInterpretationMatrixDescription> SampleMatrices { get { return sampleMatrices; } private set { sampleMatrices = value; } }
        #endregion
    }
}
