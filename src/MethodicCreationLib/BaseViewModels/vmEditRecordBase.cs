/*
 * Holds one ActiveRecord for an edit view. Initialize sets the record, creating a new one for
 * null, and sets the title. SaveCommand saves the record and raises Saved so a list can reload.
 */
using System;
using System.Windows;
using DataAccess.Entities;
using Utilities.MVVM;

namespace MethodicCreationLib.BaseViewModels
{
    /// <summary>
    /// Редактирование одной записи справочника в отдельном представлении
    /// </summary>
    public class vmEditRecordBase<TRecord, TView> : MultiViewWorkspace<TView>
        where TRecord : ActiveRecord<TRecord>, new()
        where TView : FrameworkElement, new()
    {
        /// <summary>
        /// Редактируемая запись
        /// </summary>
        protected TRecord record;

        /// <summary>
        /// Запись сохранена
        /// </summary>
        public event EventHandler Saved;

        public TRecord Record
        {
            get { return record; }
        }

        /// <summary>
        /// Загрузка записи; null - новая запись
        /// </summary>
        public virtual void Initialize(TRecord record, string recordName)
        {
            this.record = record ?? new TRecord();
            DisplayName = recordName;
            OnPropertyChanged("Record");
        }

        public ObjectRelayCommand SaveCommand
        {
            get { return new ObjectRelayCommand(OnSaveExecute, OnSaveCanExecute); }
        }

        protected virtual void OnSaveExecute(object obj)
        {
            record.Save();
            // Saved is raised only after Save returns; if Save throws, the exception leaves this
            // method and no subscriber is told. The handler is copied first so an unsubscribe
            // between the check and the call can't make it null.
            var handler = Saved;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected virtual bool OnSaveCanExecute(object obj)
        {
            return record != null;
        }
    }
}
