/*
 * View model for the tab that edits EnumerableValue records, the values offered for tests. It
 * hooks into the base list editor: it decides which property changes mark a row as edited,
 * validates edited rows before saving, and blocks deletes of values still in use. After each save
 * or remove it signals App.EventsManager that enumerable values changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DataAccess.Entities;
using MethodicConstructor.View;
using Wintellect.PowerCollections;

namespace MethodicConstructor.ViewModel
{
    public class vmEnumerableValueList : MethodicCreationLib.BaseViewModels.vmEditRecordList<EnumerableValue, viewEnumerableValueList>
    {
        /// <summary>
        /// Отображаемое имя вкладки
        /// </summary>
        public new string DisplayName { get { return "Возможные значения для тестов"; } protected set { base.DisplayName = value; } }

        /// <summary>
        /// Checks each row in editedRecords and stops at the first failure, showing one message.
        /// The order is: empty Value1, Value2 or Designation first, then duplicates of Value1, then
        /// duplicates of Value2. Returning false cancels the save.
        /// </summary>
        protected override bool checkRecordsBeforSave(IEnumerable<EnumerableValue> recordsToSave)
        {
            foreach (EnumerableValue editedEnumerableValue in editedRecords)
            {
                if (String.IsNullOrEmpty(editedEnumerableValue.Value1) || String.IsNullOrEmpty(editedEnumerableValue.Value2) || String.IsNullOrEmpty(editedEnumerableValue.Designation))
                {
                    MessageBox.Show("Не все поля в таблице заполнены. Заполните все поля.");
                    return false;
                }
                // A duplicate is another stored record, with a different Id, whose Value1 matches
                // exactly. Excluding the row's own Id lets an existing row save with an unchanged
                // value.
                if (EnumerableValue.Exists(o => o.Value1.Equals(editedEnumerableValue.Value1) && (!o.Id.Equals(editedEnumerableValue.Id))))
                {
                    MessageBox.Show(string.Format("Значения (основной язык) не могут совпадать: \"{0}\".", editedEnumerableValue.Value1), "Внимание",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
                if (EnumerableValue.Exists(o => o.Value2.Equals(editedEnumerableValue.Value2) && (!o.Id.Equals(editedEnumerableValue.Id))))
                {
                    MessageBox.Show(string.Format("Значения (дополнительный язык) не могут совпадать: \"{0}\".", editedEnumerableValue.Value2), "Внимание",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }
            return true;
        }

        protected override bool checkIfRecordChanged(PropertyChangedEventArgs e)
        {
            // Only these four properties mark a row as edited; changes to any other property are
            // not tracked as edits.
            return e.PropertyName == "Value1" || e.PropertyName == "Designation" || e.PropertyName == "Value2" || e.PropertyName == "Code";
        }

        protected override bool checkCanDeleteRecord(EnumerableValue rc)
        {
            // The base rule runs first; the usage checks below only run when the base rule allows
            // the delete.
            bool result = base.checkCanDeleteRecord(rc);

            if (result)
            {
                // A value linked to a test's available results cannot be deleted; the message
                // names that test's methodic.
                TestAvailableValue testAvailableValue = TestAvailableValue.SingleOrDefault(o => o.IdEnumerableValue == rc.Id);
                if (testAvailableValue != null)
                {
                    MessageBox.Show(string.Format("Значение \"{0}\" не может быть удалено потому, что оно используется методикой \"{1}\". Чтобы удалить данное значение, удалите его из возможных результатов методики.", rc.Value1, testAvailableValue.Test.Methodic.Name1), "Внимание");
                    return false;
                }
                // A value used by an auto-fill function is blocked the same way; the message names
                // the function.
                MatrixAutoFillEnumValue matrixAutoFillEnumValue = MatrixAutoFillEnumValue.SingleOrDefault(o => o.IdEnumerableValue == rc.Id);
                if (matrixAutoFillEnumValue != null)
                {
                    MessageBox.Show(string.Format("Значение \"{0}\" не может быть удалено потому, что оно используется функцией автоматического заполнения \"{1}\". Чтобы удалить данное значение, удалите его из возможных результатов функции.", rc.Value1, matrixAutoFillEnumValue.MatrixAutoFillFunction.Name), "Внимание");

                    return false;
                }
            }

            return result;
        }

        protected override void OnSaveExecute(object obj)
        {
            base.OnSaveExecute(obj);
            // The notification is sent after the base save completes, with this view model as the
            // sender.
            App.EventsManager.SendEnumerableValuesChanged(this);
        }
        protected override void OnRemoveExecute(IEnumerable recordsToRemove)
        {
            base.OnRemoveExecute(recordsToRemove);
            // Removal sends the same notification as saving, after the base removal has run.
            App.EventsManager.SendEnumerableValuesChanged(this);
        }
    }
}
