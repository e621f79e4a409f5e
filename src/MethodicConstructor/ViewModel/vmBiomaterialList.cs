/*
 * Provides the editable grid of biomaterials, with checks run before saving and before deleting.
 * Validation walks the edited records and stops at the first one that fails, showing a message and
 * returning false. Deletion is refused for records the system uses and for records linked to a
 * method.
 */
using System.Linq;
using System.Windows;
using DataAccess.Entities;
using MethodicConstructor.View;
using MethodicCreationLib.BaseViewModels;
using MethodicCreationLib.ViewModel;
using System.ComponentModel;
using System.Collections.Generic;
using MethodicUnit = DataAccess.Entities.Methodic;
using DataAccess.Managers;
using System;
using CommonLib;
using ControlLibrary.Popups;

namespace MethodicConstructor.ViewModel
{
    public class vmBiomaterialList : vmEditRecordList<Biomaterial, viewBiomaterialList>
    {
        /// <summary>
        /// The getter always returns the fixed title, whatever the setter has stored in the base
        /// DisplayName.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return "Биоматериалы";
            }
            protected set
            {
                base.DisplayName = value;
            }
        }
        /// <summary>
        /// The check walks editedRecords and stops at the first failing record. A record must have
        /// Name1, Name2 and Designation filled in. Its Name1 and Name2 must each be unique, while
        /// Designation only has to be non-empty.
        /// </summary>
        protected override bool checkRecordsBeforSave(IEnumerable<Biomaterial> recordsToSave)
        {
            foreach (var editedBiomaterial in editedRecords)
            {
                if (string.IsNullOrEmpty(editedBiomaterial.Name1) ||
                    string.IsNullOrEmpty(editedBiomaterial.Name2) ||
                    string.IsNullOrEmpty(editedBiomaterial.Designation))
                {
                    MessageBox.Show("Не все поля в таблице заполнены. Заполните все поля.");
                    return false;
                }

                // The Id comparison leaves the record itself out of the duplicate search. For
                // example, record 5 keeps its own Name1 without conflict, but is rejected if
                // record 7 already has that Name1.
                if (Biomaterial.Exists(o => o.Name1.Equals(editedBiomaterial.Name1) && !o.Id.Equals(editedBiomaterial.Id)))
                {
                    MessageBox.Show(string.Format("Наименования (основной язык) не могут совпадать: \"{0}\".", editedBiomaterial.Name1), "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }

                if (Biomaterial.Exists(o => o.Name2.Equals(editedBiomaterial.Name2) && !o.Id.Equals(editedBiomaterial.Id)))
                {
                    MessageBox.Show(string.Format("Наименования (дополнительный язык) не могут совпадать: \"{0}\".", editedBiomaterial.Name2), "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only changes to these four properties mark a record as edited; notifications for any
        /// other property are ignored.
        /// </summary>
        protected override bool checkIfRecordChanged(PropertyChangedEventArgs e)
        {
            return
                e.PropertyName == "Name1" || e.PropertyName == "Designation" || e.PropertyName == "Name2" || e.PropertyName == "Code";
        }

        protected override bool checkCanDeleteRecord(Biomaterial rc)
        {
            // If the base check refuses deletion, the method returns false without showing either
            // of the messages below.
            bool canDelete = base.checkCanDeleteRecord(rc);
            if (canDelete)
            {
                // A non-zero SystemType marks a biomaterial that the system itself uses, so
                // deletion is blocked.
                if (rc.SystemType != 0)
                {
                    MessageBox.Show(string.Format("Биоматериал \"{0}\" не может быть удален потому, что является используется системой.", rc.Name1), "Внимание");
                    return false;
                }
                // Any MethodicBiomaterial row that points at this biomaterial blocks deletion, and
                // the message names the linked method.
                var methodicBiomaterial = MethodicBiomaterial.SingleOrDefault(o => o.IdBiomaterial == rc.Id);
                if (methodicBiomaterial != null)
                {
                    MessageBox.Show(string.Format("Биоматериал \"{0}\" не может быть удален потому, что он используется методикой \"{1}\". Чтобы удалить данный биоматериал, удалите связи с ним.", rc.Name1, methodicBiomaterial.Methodic.Name1), "Внимание");
                    return false;
                }
            }
            return canDelete;
        }
    }
}
