/*
 * Shows a reference table as a list and edits one record at a time in a TEditVM, which replaces
 * the list through ChangeContent. Every path that may change data ends in LoadRecords: the
 * editor's Saved event, its RequestClose after the list is restored, and each confirmed removal.
 * LoadRecords starts with Clear, so each reload reaches Records subscribers as a Reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using CommonLib;
using DataAccess.Entities;
using Utilities.MVVM;

namespace MethodicCreationLib.BaseViewModels
{
    /// <summary>
    /// Список записей справочника; запись редактируется в отдельной модели представления TEditVM,
    /// которая показывается вместо списка
    /// </summary>
    public class vmRecordList<TRecord, TListView, TEditVM, TEditView> : MultiViewWorkspace<TListView>
        where TRecord : ActiveRecord<TRecord>, new()
        where TListView : FrameworkElement, new()
        where TEditVM : vmEditRecordBase<TRecord, TEditView>, new()
        where TEditView : FrameworkElement, new()
    {
        private readonly ObservableCollection<TRecord> records = new ObservableCollection<TRecord>();

        public vmRecordList()
        {
            LoadRecords();
        }

        #region Properties

        /// <summary>
        /// Наименование одной записи (заголовок редактора)
        /// </summary>
        public string RecordName { get; set; }

        public ObservableCollection<TRecord> Records
        {
            get { return records; }
        }

        #endregion

        #region Commands

        public ObjectRelayCommand AddCommand
        {
            get { return new ObjectRelayCommand(o => EditRecord(null)); }
        }

        public RelayCommand<TRecord> EditCommand
        {
            get { return new RelayCommand<TRecord>(EditRecord, o => o != null); }
        }

        public ObjectRelayCommand RemoveCommand
        {
            // Enabled only when the parameter is an IEnumerable holding at least one TRecord, so
            // the cast in OnRemoveExecute succeeds.
            get { return new ObjectRelayCommand(OnRemoveExecute, o => o is IEnumerable && ((IEnumerable) o).OfType<TRecord>().Any()); }
        }

        /// <summary>
        /// Удаление выбранных записей (параметр - выбранные элементы списка)
        /// </summary>
        protected virtual void OnRemoveExecute(object obj)
        {
            try
            {
                var recordsToRemove = ((IEnumerable) obj).OfType<TRecord>().ToList();
                if (MessageBox.Show("Вы уверены, что хотите удалить выбранные записи?", "Внимание", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return;
                }
                // A false check leaves every selected record in place; the list is reloaded either
                // way.
                if (CheckBeforeRemove(recordsToRemove))
                {
                    RemoveRecords(recordsToRemove);
                }
                LoadRecords();
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Проверка перед удалением; false отменяет удаление всех записей
        /// </summary>
        protected virtual bool CheckBeforeRemove(List<TRecord> recordsToRemove)
        {
            return true;
        }

        protected virtual void RemoveRecords(List<TRecord> recordsToRemove)
        {
            foreach (var record in recordsToRemove)
            {
                // Records are deleted one by one. When this is called from OnRemoveExecute and a
                // Delete throws, earlier deletions stand, the outer catch reports the error and
                // the reload is skipped.
                record.Delete();
            }
        }

        protected void LoadRecords()
        {
            records.Clear();
            foreach (var record in ActiveRecord<TRecord>.All())
            {
                records.Add(record);
            }
        }

        private void EditRecord(TRecord record)
        {
            try
            {
                // A fresh editor is made for every edit, so nothing carries over from one edit to
                // the next.
                var editVM = new TEditVM();
                // A null record, as sent by AddCommand, makes the editor create a new one.
                // RecordName becomes the editor's title.
                editVM.Initialize(record, RecordName);
                // Saving reloads the list while the editor stays open. Closing first restores the
                // previous content and then reloads.
                editVM.Saved += (sender, e) => LoadRecords();
                editVM.RequestClose += (sender, e) =>
                    {
                        RestorePreviousContent();
                        LoadRecords();
                    };
                ChangeContent(editVM);
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        #endregion
    }
}
