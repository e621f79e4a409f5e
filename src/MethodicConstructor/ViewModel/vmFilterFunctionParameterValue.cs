/*
 * Pairs a filter function parameter value description with the parameter definition it belongs to,
 * so one item can show both. Both references are given once in the constructor and exposed
 * read-only, with no setters. Changes inside the objects are visible only through their own
 * notifications.
 */
using MethodicDescriptionLib;
using DataAccess.Entities;
using Utilities.MVVM;


namespace MethodicConstructor.ViewModel
{
    public class vmFilterFunctionParameterValue : ViewModelBase
    {

        #region Private fields

        FilterFunctionParameterValueDescription parameterValue;
        FilterFunctionParameter parameter;

        #endregion

        #region Public Methods

        public FilterFunctionParameter Parameter
        {
            get { return parameter; }
        }

        public FilterFunctionParameterValueDescription ParameterValue
        {
            get { return parameterValue; }
        }

        #endregion

        #region Constructors

        public vmFilterFunctionParameterValue(FilterFunctionParameterValueDescription parameterValue, FilterFunctionParameter parameter)
        {
            this.parameterValue = parameterValue;
            this.parameter = parameter;

            // Raised from the constructor, before code outside the base class can attach a handler
            // to this new instance.
            OnPropertyChanged(o => o.ParameterValue);
            OnPropertyChanged(o => o.Parameter);
        }

        #endregion
    }
}
