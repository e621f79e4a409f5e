using System.Collections.Generic;
using System.Collections.ObjectModel;
using DataAccess.Entities;
using DeviceDriverLib;
using MethodicDescriptionLib;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Строка таблицы тестов методики
    /// </summary>
    public class vmTestEdit : ViewModelBase
    {
        #region Fields

        private readonly TestDescription test;
        /// <summary>
        /// Значения теста, ещё не выбранные ни в одном из его доступных значений
        /// </summary>
        private ObservableCollection<EnumerableValue> valuesPool;
        private readonly ObservableCollection<vmAvailableValue> availableValues = new ObservableCollection<vmAvailableValue>();

        #endregion

        /// <param name="test">Описание теста</param>
        /// <param name="enumerableValues">Все значения тестов из справочника</param>
        public vmTestEdit(TestDescription test, List<EnumerableValue> enumerableValues)
        {
            this.test = test;
            // Свойства строки - свойства описания теста: об их изменении сообщает описание
            test.PropertyChanged += (sender, e) =>
            {
                OnPropertyChanged(e.PropertyName);
                if (e.PropertyName == "TestType")
                {
                    OnPropertyChanged(o => o.IsEnumerated);
                }
            };
            RefreshValues(enumerableValues);
        }

        #region Properties

        public TestDescription Test
        {
            get { return test; }
        }

        public string Designation
        {
            get { return test.Designation; }
            set { test.Designation = value; }
        }

        public string Name1
        {
            get { return test.Name1; }
            set { test.Name1 = value; }
        }

        public string Name2
        {
            get { return test.Name2; }
            set { test.Name2 = value; }
        }

        /// <summary>
        /// Тип значения теста; у теста, переставшего быть перечислимым, доступные значения удаляются
        /// </summary>
        public E_ValueType TestType
        {
            get { return test.TestType; }
            set
            {
                test.TestType = value;
                if (!IsEnumerated)
                {
                    foreach (vmAvailableValue availableValue in new List<vmAvailableValue>(availableValues))
                    {
                        RemoveValue(availableValue);
                    }
                }
            }
        }

        /// <summary>
        /// Тест перечислимый: его результат - одно из доступных значений
        /// </summary>
        public bool IsEnumerated
        {
            get { return test.TestType == E_ValueType.Enumerated; }
        }

        /// <summary>
        /// Доступные значения теста; каждое значение справочника выбирается не более чем в одном из них
        /// </summary>
        public ObservableCollection<vmAvailableValue> AvailableValues
        {
            get { return availableValues; }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Добавление доступного значения
        /// </summary>
        public ObjectRelayCommand AddValueCommand
        {
            get { return new ObjectRelayCommand(o => AddValue()); }
        }

        /// <summary>
        /// Удаление доступного значения (параметр - vmAvailableValue)
        /// </summary>
        public ObjectRelayCommand RemoveValueCommand
        {
            get { return new ObjectRelayCommand(o => RemoveValue(o as vmAvailableValue), o => o is vmAvailableValue); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Пересоздаёт доступные значения над новым набором значений справочника
        /// </summary>
        public void RefreshValues(List<EnumerableValue> enumerableValues)
        {
            valuesPool = new ObservableCollection<EnumerableValue>(enumerableValues);
            availableValues.Clear();
            foreach (EnumerableValueDescription value in test.AvailableValues)
            {
                availableValues.Add(new vmAvailableValue(value, valuesPool));
            }
        }

        private void AddValue()
        {
            EnumerableValueDescription value = new EnumerableValueDescription();
            test.AvailableValues.Add(value);
            availableValues.Add(new vmAvailableValue(value, valuesPool));
        }

        private void RemoveValue(vmAvailableValue availableValue)
        {
            EnumerableValueDescription value = availableValue.SelectedValueDescription;
            // Выбранное значение возвращается в общий набор
            availableValue.SelectedValue = null;
            test.AvailableValues.Remove(value);
            availableValues.Remove(availableValue);
        }

        #endregion
    }
}
