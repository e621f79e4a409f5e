/*
 * Describes what the methodic's result calculation function produces: the tests it computes and
 * its additional results. Both are ObservableCollections held through
 * MethodicDescription.ResultCalculationFunction.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Функция расчёта результатов методики
    /// </summary>
    [DataContract(IsReference = true)]
    public class ResultCalculationFunctionDescription : DescriptionBase
    {
        /// <summary>
        /// A new object starts with empty lists. With IsReference, tests listed here that are also
        /// in MethodicDescription.Tests stay the same instances after loading.
        /// </summary>
        private ObservableCollection<TestDescription> calculatedTests = new ObservableCollection<TestDescription>();
        private ObservableCollection<ResultCalculationFunctionResultDescription> calculatedResults = new ObservableCollection<ResultCalculationFunctionResultDescription>();

        /// <summary>Исследования, результаты которых рассчитывает функция (исследования методики)</summary>
        [DataMember]
        public ObservableCollection<TestDescription> CalculatedTests { get { return calculatedTests; } private set { calculatedTests = value; } }

        /// <summary>Дополнительные результаты функции</summary>
        [DataMember]
        public ObservableCollection<ResultCalculationFunctionResultDescription> CalculatedResults { get { return calculatedResults; } private set { calculatedResults = value; } }
    }
}
