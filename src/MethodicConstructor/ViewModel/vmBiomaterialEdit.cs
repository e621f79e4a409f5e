/*
 * Biomaterial editing on the generic record-editing base paired with viewBiomaterialEdit; it only
 * supplies the rule for when saving is allowed.
 */
using System;
using Utilities;
using DataAccess;
using System.Windows;
using DataAccess.Entities;

using Utilities.MVVM;
using MethodicConstructor.Helpers;
using MethodicCreationLib.BaseViewModels;
using DataAccess.Enums;
using CalculationLib;
using MethodicConstructor.View;
using ControlLibrary.Popups;
using MethodicDescriptionLib;
using MethodicCreationLib;

namespace MethodicConstructor.ViewModel
{
    public class vmBiomaterialEdit : vmEditRecordBase<Biomaterial, viewBiomaterialEdit>
    {
        #region Methods
        protected override bool OnSaveCanExecute(object obj)
        {
            if (record == null)
                return false;
            else
            {
                // Saving needs both Name1 and Designation to be non-empty. A whitespace-only value
                // counts as filled, because IsNullOrEmpty does not trim.
                return (!String.IsNullOrEmpty(record.Name1) && !String.IsNullOrEmpty(record.Designation));
            }
        }
        #endregion
    }



}
