/*
 * Edits one source of a result-interpretation matrix against its parent methodic. Setting
 * SourceType refills SourceValues with the candidates of that kind taken from the methodic.
 * Setting SelectedValue writes the chosen item into the matching link of matrixSource and clears
 * the other two. SourceType should therefore be set before a value is picked from the list.
 * matrixSource is changed in place, so the change shows in the methodic description that holds it.
 */
using System;
using Utilities;
using System.Collections.ObjectModel;
using DataAccess;
using System.Windows;
using DataAccess.Entities;

using Utilities.MVVM;
using DataAccess.Enums;
using MethodicConstructor.Helpers;
using CalculationLib;
using DeviceDriverLib;
using CommonLib;
using MethodicDescriptionLib;

namespace MethodicConstructor.ViewModel.MatrixEdit
{
    public class vmMatrixSource : ViewModelBase
    {

        MethodicDescriptionLib.ResultIntepretationMatrixSourceDescription matrixSource;      
        MethodicDescriptionLib.MethodicDescription parentMethodic;        
        /// <summary>
        /// One collection instance is kept for the object's lifetime and only cleared and refilled,
        /// so a bound list control keeps the same source.
        /// </summary>
        ObservableCollection<object> sourceValues = new ObservableCollection<object>();
        E_MatrixSourceType sourceType;
        object selectedValue;

        public vmMatrixSource(MethodicDescriptionLib.MethodicDescription parentMethodic, MethodicDescriptionLib.ResultIntepretationMatrixSourceDescription matrixSource)
        {
            this.matrixSource = matrixSource;
            this.parentMethodic = parentMethodic;
        }


        public MethodicDescriptionLib.ResultIntepretationMatrixSourceDescription MatrixSource
        {
            get { return matrixSource; }
        }

        public ObservableCollection<object> SourceValues
        {
            get { return sourceValues; }
        }

        public object SelectedValue
        {
            set
            {
                selectedValue = value;

                // Dispatch is by runtime type. A value of any other type, or null, is still stored
                // and notified, but it leaves all three links of matrixSource as they were.
                if (selectedValue is DeviceMeasuredValueDescription)
                {
                    // Clearing the other two links means that after a recognised value exactly one
                    // of DeviceValue, ResultFunctionParameter and Test is non-null.
                    matrixSource.ResultFunctionParameter = null;
                    matrixSource.DeviceValue = selectedValue as DeviceMeasuredValueDescription;
                    matrixSource.Test = null;
                }
                else if (selectedValue is ResultCalculationFunctionResultDescription)
                {
                    matrixSource.ResultFunctionParameter = selectedValue as ResultCalculationFunctionResultDescription;
                    matrixSource.DeviceValue = null;
                    matrixSource.Test = null;
                }
                else if (selectedValue is TestDescription)
                {
                    matrixSource.ResultFunctionParameter = null;
                    matrixSource.DeviceValue = null;
                    matrixSource.Test = selectedValue as TestDescription;
                }
                OnPropertyChanged(o => o.SelectedValue);
                // MatrixSource keeps the same reference, but its contents just changed, so
                // bindings to its members are told to refresh.
                OnPropertyChanged(o => o.MatrixSource);


            }
            get { return selectedValue; }
        }

        public E_MatrixSourceType SourceType
        {
            get { return sourceType; }
            set
            {
                sourceType = value;
                // The list is emptied on every type change, but selectedValue and the links
                // already set in matrixSource stay until a new value is selected.
                sourceValues.Clear();
                switch (sourceType)
                {
                    case E_MatrixSourceType.DeviceRecord:
                        // A methodic without a component group or device info gives an empty
                        // device list rather than an error.
                        if (parentMethodic.MethodicCmptGroup != null && parentMethodic.MethodicCmptGroup.DeviceInfo != null)
                        {
                            foreach (var item in parentMethodic.MethodicCmptGroup.DeviceInfo.MeasuredValuesForRun)
                            {
                                // Only numerical values with dimension ED are offered, run values
                                // first and then point values; both loops add to the same list, so
                                // an item found in both would appear twice.
                                if (item.ValueDimension == E_ValueDimension.ED && item.ValueType == E_ValueType.Numerical)
                                    sourceValues.Add(item);
                            }
                            foreach (var item in parentMethodic.MethodicCmptGroup.DeviceInfo.MeasuredValuesForPoint)
                            {
                                if (item.ValueDimension == E_ValueDimension.ED && item.ValueType == E_ValueType.Numerical)
                                    sourceValues.Add(item);
                            }
                        }
                        break;
                    case E_MatrixSourceType.FunctionResult:
                        if (parentMethodic.ResultCalculationFunction != null)
                        {
                            foreach (MethodicDescriptionLib.ResultCalculationFunctionResultDescription item in parentMethodic.ResultCalculationFunction.CalculatedResults)
                            {
                                // Only numerical calculated results qualify; other parameter types
                                // are skipped.
                                if (item.ParameterType == E_ValueType.Numerical)
                                    sourceValues.Add(item);
                            }
                        }
                        break;
                    case E_MatrixSourceType.Tests:
                        if (parentMethodic.Tests != null)
                        {
                            foreach (TestDescription item in parentMethodic.Tests)
                            {
                                // Tests of type QuantitativeCategorial or Numerical are offered;
                                // tests of every other type are left out.
                                if (item.TestType == E_ValueType.QuantitativeCategorial || item.TestType == E_ValueType.Numerical)
                                    sourceValues.Add(item);
                            }
                        }
                        break;
                    // Any other source type leaves the list empty after the Clear above.
                    default:
                        break;
                }
                
                OnPropertyChanged(o => o.SourceType);
                // Raised even though the collection instance is unchanged, so a binding that reads
                // the property again is refreshed as well.
                OnPropertyChanged(o => o.SourceValues);
                
            }
        }
    }
}
