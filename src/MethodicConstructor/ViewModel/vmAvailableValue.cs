/*
 * Holds one selection slot that picks an entry from a shared collection of enumerable values and
 * mirrors it into an EnumerableValueDescription. Each instance keeps its own copy of the entries
 * and listens to the shared collection. Choosing a value removes it from the shared collection and
 * returns the previous choice, so other instances built over the same collection drop or regain
 * that entry while this instance keeps it. SelectedValue and SelectedValueDescription set each
 * other, with the description matched to a value by Id.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using DataAccess.Entities;
using MethodicDescriptionLib;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Модель доступного/недоступного для справочника варианта выбора
    /// </summary>
    public class vmAvailableValue : ViewModelBase
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="value">Описание варианта выбора из справочника</param>
        /// <param name="enumerableValues">Коллекция вариантов выбора</param>
        public vmAvailableValue(EnumerableValueDescription value,ObservableCollection<EnumerableValue> enumerableValues)
        {
            // The shared collection is kept by reference, because selections add to and remove
            // from it directly.
            allEnumerableValues = enumerableValues;
            this.enumerableValues=new ObservableCollection<EnumerableValue>();
            // The local list starts as a snapshot and is filled before the description is applied,
            // so the Id lookup in SelectedValueDescription can find its entry.
            foreach (var enumerableValue in enumerableValues)
            {
                this.enumerableValues.Add(enumerableValue);
            }
            allEnumerableValues.CollectionChanged += allEnumerableValues_CollectionChanged;
            SelectedValueDescription = value;
        }

        /// <summary>
        /// Обработчик изменения коллекции вариантов выбора
        /// </summary>
        void allEnumerableValues_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Changes made by this instance's own SelectedValue setter are skipped, so the chosen
            // entry stays in its local list and can still be shown as selected.
            if(isUpdateValues) return;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                        enumerableValues.Add((EnumerableValue)item);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                        enumerableValues.Remove((EnumerableValue)item);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset empties the local list entirely, including the entry this instance has
                    // selected; Replace and Move are not mirrored.
                    enumerableValues.Clear();
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Коллекция вариантов выбора
        /// </summary>
        public ObservableCollection<EnumerableValue> EnumerableValues { get { return enumerableValues; } }

        /// <summary>
        /// Выбранный вариант значения из справочника вариантов выбора
        /// </summary>
        public EnumerableValue SelectedValue
        {
            get { return selectedValue; }
            set
            {
                if (selectedValue != value)
                {
                    // The flag brackets only the shared-collection updates: the old value goes
                    // back and the new one leaves, and other subscribed instances still see both
                    // changes.
                    isUpdateValues = true;
                    if (selectedValue != null)
                        allEnumerableValues.Add(selectedValue);
                    if (value != null)
                        allEnumerableValues.Remove(value);
                    isUpdateValues = false;
                    selectedValue = value;
                    // A missing description is created here. Fields are then written into the
                    // existing description object rather than replacing it, so an object passed in
                    // from outside is updated in place. With no selection, the fields reset to Id
                    // 0 and empty strings.
                    if (selectedValueDescription == null)
                        selectedValueDescription = new EnumerableValueDescription();
                    if (selectedValue != null)
                    {
                        selectedValueDescription.Id = selectedValue.Id;
                        selectedValueDescription.Designation = selectedValue.Designation;
                        selectedValueDescription.Value1 = selectedValue.Value1;
                        selectedValueDescription.Value2 = selectedValue.Value2;
                    }
                    else
                    {
                        selectedValueDescription.Id = 0;
                        selectedValueDescription.Designation = "";
                        selectedValueDescription.Value1 = "";
                        selectedValueDescription.Value2 = "";
                    }
                    OnPropertyChanged(o => o.SelectedValue);
                    OnPropertyChanged(o => o.SelectedValueDescription);
                }
            }
        }

        /// <summary>
        /// Описание выбранного варианта значения
        /// </summary>
        public EnumerableValueDescription SelectedValueDescription
        {
            get { return selectedValueDescription; }
            set
            {
                if (selectedValueDescription != value)
                {
                    selectedValueDescription = value;
                    // Only a positive Id counts as a selection. If the Id is not in the local
                    // list, FirstOrDefault gives null. With nothing selected before, the new
                    // description is kept as given. If a value was selected, clearing it also
                    // overwrites the new description with Id 0 and empty strings.
                    if (selectedValueDescription != null && (selectedValueDescription.Id > 0))
                        SelectedValue = enumerableValues.FirstOrDefault(o=>o.Id==selectedValueDescription.Id);
                    else
                        SelectedValue = null;
                    OnPropertyChanged(o => o.SelectedValueDescription);
                }
            }
        }

        /// <summary>
        /// Описание выбранного варианта выбора
        /// </summary>
        private EnumerableValueDescription selectedValueDescription;
        /// <summary>
        /// Выбранный вариант значения из справочника вариантов выбора
        /// </summary>
        private EnumerableValue selectedValue;
        /// <summary>
        /// Коллекция доступных вариантов выбора
        /// </summary>
        private ObservableCollection<EnumerableValue> enumerableValues;
        /// <summary>
        /// Коллекция всех вариантов выбора
        /// </summary>
        private ObservableCollection<EnumerableValue> allEnumerableValues;
        /// <summary>
        /// Флаг обновления значений вариантов выбора
        /// </summary>
        private bool isUpdateValues;
    }
}
