using CalculationLib.MatrixAutoFill;

namespace MethodicDescriptionLib.MatrixCalculation
{
    /// <summary>
    /// Значение графы-условия вместе со значением перечня, из которого оно получено
    /// (его код для функции автозаполнения подставляется в EnumValue перед расчётом)
    /// </summary>
    public class SourceValueExt : SourceValue
    {
        /// <summary>Значение перечня; null для значения относительно порогов</summary>
        public EnumerableValueDescription EnumerableValue { get; set; }
    }
}
