/*
 * Edits a whole reference table in one grid, loading every record through ActiveRecord.All in the
 * constructor. The collection handler subscribes to each row's PropertyChanged, so changed rows,
 * and rows added with Id 0, are put into editedRecords. SaveCommand is enabled only while that
 * list is non-empty; it saves each row and then reloads everything. Removal asks for confirmation,
 * deletes the rows that pass checkCanDeleteRecord and drops them from the grid, which also drops
 * them from editedRecords. Subclasses adjust these rules through the three check methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using CommonLib;
using DataAccess.Entities;
using Utilities.MVVM;

namespace MethodicCreationLib.BaseViewModels
{
    /// <summary>
    /// Редактирование всей таблицы справочника в одной таблице представления
    /// </summary>
    public class vmEditRecordList<TRecord, TView> : MultiViewWorkspace<TView>
        where TRecord : ActiveRecord<TRecord>, new()
        where TView : FrameworkElement, new()
    {
        private readonly ObservableCollection<TRecord> records = new ObservableCollection<TRecord>();

        /// <summary>
        /// Изменённые и добавленные, но ещё не сохранённые записи
        /// </summary>
        protected List<TRecord> editedRecords = new List<TRecord>();

        public vmEditRecordList()
        {
            // Subscribed before the first load so rows added by LoadRecords get their
            // PropertyChanged handler.
            records.CollectionChanged += records_CollectionChanged;
            LoadRecords();
        }

        public ObservableCollection<TRecord> Records
        {
            get { return records; }
        }

        #region Commands

        public ObjectRelayCommand SaveCommand
        {
            get { return new ObjectRelayCommand(OnSaveExecute, o => editedRecords.Count > 0); }
        }

        protected virtual void OnSaveExecute(object obj)
        {
            try
            {
                if (!checkRecordsBeforSave(editedRecords))
                {
                    return;
                }
                foreach (var record in editedRecords)
                {
                    record.Save();
                }
                // The reload replaces all rows with fresh instances and empties editedRecords. If
                // a Save throws, rows saved before it stay saved, the reload is skipped and
                // editedRecords keeps every row.
                LoadRecords();
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        public RelayCommand<IEnumerable> RemoveCommand
        {
            get { return new RelayCommand<IEnumerable>(OnRemoveExecute, o => o != null && o.OfType<TRecord>().Any()); }
        }

        /// <summary>
        /// Удаление выбранных записей; запись, которую нельзя удалить, остаётся в таблице
        /// </summary>
        protected virtual void OnRemoveExecute(IEnumerable recordsToRemove)
        {
            try
            {
                // The selection is copied to a list before the dialog is shown, and items that are
                // not TRecord are ignored.
                var list = recordsToRemove.OfType<TRecord>().ToList();
                if (MessageBox.Show("Вы уверены, что хотите удалить выбранные записи?", "Внимание", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return;
                }
                foreach (var record in list)
                {
                    if (checkCanDeleteRecord(record))
                    {
                        // Delete runs before the row leaves the grid. If Delete throws, the loop
                        // stops with that row and later ones still shown, while earlier ones are
                        // already gone.
                        record.Delete();
                        records.Remove(record);
                    }
                }
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Проверка записей перед сохранением; false отменяет сохранение
        /// </summary>
        protected virtual bool checkRecordsBeforSave(IEnumerable<TRecord> recordsToSave)
        {
            return true;
        }

        /// <summary>
        /// Отмечает ли изменение свойства запись изменённой
        /// </summary>
        protected virtual bool checkIfRecordChanged(PropertyChangedEventArgs e)
        {
            return true;
        }

        protected virtual bool checkCanDeleteRecord(TRecord rc)
        {
            return true;
        }

        private void LoadRecords()
        {
            records.Clear();
            foreach (var record in ActiveRecord<TRecord>.All())
            {
                records.Add(record);
            }
            // Needed because Clear raises a Reset that carries no OldItems, so the collection
            // handler does not remove the old rows from editedRecords.
            editedRecords.Clear();
        }

        private void records_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (TRecord record in e.OldItems)
                {
                    record.PropertyChanged -= record_PropertyChanged;
                    editedRecords.Remove(record);
                }
            }
            if (e.NewItems != null)
            {
                foreach (TRecord record in e.NewItems)
                {
                    record.PropertyChanged += record_PropertyChanged;
                    // Строка, добавленная в таблице, сохраняется вместе с изменёнными
                    if (record.Id == 0)
                    {
                        editedRecords.Add(record);
                    }
                }
            }
        }

        private void record_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var record = (TRecord) sender;
            // The Contains check keeps a row from being listed, and saved, twice when several of
            // its properties change.
            if (checkIfRecordChanged(e) && !editedRecords.Contains(record))
            {
                editedRecords.Add(record);
            }
        }

        #endregion
    }
}
