/*
 * Wraps one result-interpretation matrix record together with its clause values and result values.
 * The constructor subscribes to each result value's PropertyChanged. Changes to six named
 * properties are forwarded as one RecordResultValueChanged event, with this wrapper as the sender.
 * The owner sets IsUserChanged to mark the record, and no change notification is raised for it.
 */
using System;
using MethodicConstructor.Helpers;
using DataAccess.Entities;
using CalculationLib;
using Utilities.MVVM;
using System.Windows.Threading;
using Utilities;
using Utilities.Helpers;
using MethodicDescriptionLib;

namespace MethodicConstructor.ViewModel.MatrixEdit
{
    public class vmMatrixRecord : ViewModelBase
    {
        MethodicDescriptionLib.ResultInterpretationMatrixRecordDescription    matrixRecord;
        MethodicDescriptionLib.ResultInterpretationMatrixClauseValueDescription[] recordSrcValues;
        MethodicDescriptionLib.ResultInterpretationMatrixResultValueDescription[]  recordResValues;

        bool isUserChanged;

        public vmMatrixRecord(MethodicDescriptionLib.ResultInterpretationMatrixRecordDescription matrixRecord, MethodicDescriptionLib.ResultInterpretationMatrixClauseValueDescription[] recordSrcValues, MethodicDescriptionLib.ResultInterpretationMatrixResultValueDescription[] recordResValues, bool isUserChanged)
        {
            this.matrixRecord = matrixRecord;
            this.recordSrcValues = recordSrcValues;
            this.recordResValues = recordResValues;
            this.isUserChanged = isUserChanged;

            // recordResValues must not be null, because the loop would throw. The handlers are
            // never detached, so each result value keeps a reference to this wrapper.
            foreach (ResultInterpretationMatrixResultValueDescription resValue in recordResValues)
            {
                resValue.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(RecordResultValue_PropertyChanged);
            }
        }

         #region Events
        public event EventHandler RecordResultValueChanged;
        private void RecordResultValue_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // With no subscribers, changes are ignored before the property name is checked.
            if (RecordResultValueChanged != null)
            {
                // Only these six property names are forwarded; any other property change on a
                // result value is dropped.
                if (e.PropertyName == "AvailableValue" || e.PropertyName == "TestValue1" || e.PropertyName == "TestValue2" ||
                    e.PropertyName == "ErrorComment1" || e.PropertyName == "ErrorComment2" || e.PropertyName == "IsError")              
                {
                    // The event carries EventArgs.Empty and this wrapper as sender rather than the
                    // changed value, so a listener must read RecordResValues again to see what
                    // changed.
                    RecordResultValueChanged(this, EventArgs.Empty);                
                }
            }
        }
        
        #endregion

        #region Public Properties
        public MethodicDescriptionLib.ResultInterpretationMatrixClauseValueDescription[] RecordSrcValues
        {
            get { return recordSrcValues; }
        }


        public MethodicDescriptionLib.ResultInterpretationMatrixResultValueDescription[] RecordResValues
        {
            get { return recordResValues; }
        }

        public MethodicDescriptionLib.ResultInterpretationMatrixRecordDescription MatrixRecord
        {
            get { return matrixRecord; }
        }

        /// <summary>
        /// A plain flag that the constructor and callers set; changing it raises no property
        /// notification.
        /// </summary>
        public bool IsUserChanged
        {
            get { return isUserChanged; }
            set { isUserChanged = value; }
        }
        #endregion
    }
}
