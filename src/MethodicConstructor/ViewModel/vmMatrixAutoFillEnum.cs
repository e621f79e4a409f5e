/*
 * Holds one auto-fill enum value together with the list of enumerable values it can be chosen
 * from. The list reference is stored as passed, so several instances may share one collection, and
 * changes to it appear in every view bound to it.
 */
using Utilities.MVVM;
using Utilities;
using DataAccess.Entities;
using System.Collections.ObjectModel;
using MethodicConstructor.Helpers;

namespace MethodicConstructor.ViewModel
{
    public class vmMatrixAutoFillEnum : ViewModelBase
    {

        MatrixAutoFillEnumValue autoFillEnumValue;
        ObservableCollection<EnumerableValue> enumerableValues;
        



        public vmMatrixAutoFillEnum(MatrixAutoFillEnumValue matrixAutoFillEnumValue, ObservableCollection<EnumerableValue> enumerableValues)
        {
            this.enumerableValues = enumerableValues;
            // Assigned through the property, which only stores the value; neither here nor in
            // later assignments is a change notification raised, so bindings are not refreshed
            // when the value is replaced in code.
            AutoFillEnumValue = matrixAutoFillEnumValue;
        }






        #region Public Properties

        public ObservableCollection<EnumerableValue> EnumerableValues
        {
            get { return enumerableValues; }
        }

        public MatrixAutoFillEnumValue AutoFillEnumValue
        {
            get { return autoFillEnumValue; }
            set { autoFillEnumValue = value; }
        }

        #endregion
    }
}
