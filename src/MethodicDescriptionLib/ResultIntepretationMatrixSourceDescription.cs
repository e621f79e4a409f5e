/*
 * Points a matrix at one data source (a device measured value, a calculation function result or a
 * test) and derives from it whether the value varies per reaction mix and per channel. The derived
 * IsForEachPoint and IsForEachChannel have no storage of their own. Each of the three source
 * setters raises change notifications for them whenever Set returns true, so bound views refresh.
 * Nothing here keeps more than one source from being set; if several are, the device value wins,
 * then the function result, and a test alone gives false for both.
 */
using System.Runtime.Serialization;
using DeviceDriverLib;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Источник данных матрицы: значение прибора, результат функции расчёта или исследование (задаётся одно из трёх)
    /// </summary>
    [DataContract(IsReference = true)]
    public class ResultIntepretationMatrixSourceDescription : DescriptionBase
    {
        private DeviceMeasuredValueDescription deviceValue;
        private ResultCalculationFunctionResultDescription resultFunctionParameter;
        private TestDescription test;

        [DataMember]
        public DeviceMeasuredValueDescription DeviceValue
        {
            get { return deviceValue; }
            set
            {
                if (Set(ref deviceValue, value, "DeviceValue"))
                {
                    OnScopeChanged();
                }
            }
        }

        [DataMember]
        public ResultCalculationFunctionResultDescription ResultFunctionParameter
        {
            get { return resultFunctionParameter; }
            set
            {
                if (Set(ref resultFunctionParameter, value, "ResultFunctionParameter"))
                {
                    OnScopeChanged();
                }
            }
        }

        [DataMember]
        public TestDescription Test
        {
            get { return test; }
            set
            {
                if (Set(ref test, value, "Test"))
                {
                    OnScopeChanged();
                }
            }
        }

        /// <summary>
        /// Значение берётся для каждой реакционной смеси (по значению прибора или результату функции; исследование постоянно)
        /// </summary>
        public bool IsForEachPoint
        {
            get
            {
                // The device value takes precedence, so a function result that is also set is
                // ignored here.
                if (deviceValue != null)
                {
                    return deviceValue.IsForEachPoint;
                }
                // Example: with no device value and a function result whose IsForEachPoint is
                // true, this gives true; when both are null, as for a test source, it gives false.
                return resultFunctionParameter != null && resultFunctionParameter.IsForEachPoint;
            }
        }

        /// <summary>
        /// Значение берётся для каждого канала
        /// </summary>
        public bool IsForEachChannel
        {
            get
            {
                if (deviceValue != null)
                {
                    return deviceValue.IsForEachChannel;
                }
                return resultFunctionParameter != null && resultFunctionParameter.IsForEachChannel;
            }
        }

        /// <summary>
        /// Reached only after Set returned true in one of the three source setters, because
        /// changing any source can change both derived flags.
        /// </summary>
        private void OnScopeChanged()
        {
            OnPropertyChanged("IsForEachPoint");
            OnPropertyChanged("IsForEachChannel");
        }
    }
}
