using System;
using System.Collections.ObjectModel;
using System.Linq;
using CommonLib;
using DataAccess.Entities;
using MethodicConstructor.View;
using MethodicCreationLib.BaseViewModels;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Редактирование группы значений тестов: наименование и значения, входящие в группу
    /// </summary>
    public class vmEnumerableValueGroupEdit : vmEditRecordBase<EnumerableValueGroup, viewEnumerableValueGroupEdit>
    {
        private readonly ObservableCollection<vmEnumerableValueInGroup> values = new ObservableCollection<vmEnumerableValueInGroup>();

        #region Properties

        /// <summary>
        /// Все значения тестов с отметкой о вхождении в группу
        /// </summary>
        public ObservableCollection<vmEnumerableValueInGroup> Values
        {
            get { return values; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Загрузка группы и отметка её значений среди всех значений тестов
        /// </summary>
        public override void Initialize(EnumerableValueGroup record, string recordName)
        {
            base.Initialize(record, recordName);
            long idGroup = this.record.Id;
            var idsInGroup = idGroup == 0
                ? new long[0]
                : EnumerableValueInGroup.All().Where(o => o.IdGroup == idGroup).Select(o => o.IdEnumerableValue).ToArray();
            values.Clear();
            foreach (var value in EnumerableValue.All())
            {
                values.Add(new vmEnumerableValueInGroup(value, idsInGroup.Contains(value.Id)));
            }
        }

        /// <summary>
        /// Сохраняется группа, затем её состав переписывается: прежние строки удаляются, отмеченные значения добавляются
        /// </summary>
        protected override void OnSaveExecute(object obj)
        {
            try
            {
                base.OnSaveExecute(obj);
                long idGroup = record.Id;
                EnumerableValueInGroup.Delete(o => o.IdGroup == idGroup);
                foreach (var value in values.Where(o => o.IsInGroup))
                {
                    new EnumerableValueInGroup { IdGroup = idGroup, IdEnumerableValue = value.Value.Id }.Save();
                }
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        /// <summary>
        /// Наименование группы обязательно
        /// </summary>
        protected override bool OnSaveCanExecute(object obj)
        {
            return record != null && !String.IsNullOrEmpty(record.Name);
        }

        #endregion
    }

    /// <summary>
    /// Значение теста в редакторе группы: входит ли оно в группу
    /// </summary>
    public class vmEnumerableValueInGroup : ViewModelBase
    {
        private readonly EnumerableValue enumerableValue;
        private bool isInGroup;

        public vmEnumerableValueInGroup(EnumerableValue value, bool isInGroup)
        {
            enumerableValue = value;
            this.isInGroup = isInGroup;
        }

        public EnumerableValue Value
        {
            get { return enumerableValue; }
        }

        /// <summary>
        /// Значение входит в группу
        /// </summary>
        public bool IsInGroup
        {
            get { return isInGroup; }
            set
            {
                isInGroup = value;
                OnPropertyChanged("IsInGroup");
            }
        }
    }
}
