// Stand-in for the Utilities library: an observable collection tracking added, edited and removed items.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Utilities.SpecialCollections
{
    /// <summary>
    /// Коллекция, отслеживающая изменения с момента последнего вызова ResetToNonChanges
    /// </summary>
    public class ObservableChangesControlCollection<T> : ObservableCollection<T>
    {
        private readonly List<T> addedItems = new List<T>();
        private readonly List<T> changedItems = new List<T>();
        private readonly List<T> removedItems = new List<T>();

        /// <summary>
        /// Элементы, которые нужно сохранить: добавленные и изменённые
        /// </summary>
        public IList<T> ChangedItems
        {
            get { return new List<T>(changedItems); }
        }

        /// <summary>
        /// Удалённые элементы, бывшие в коллекции до последнего сброса
        /// </summary>
        public IList<T> RemovedItems
        {
            get { return new List<T>(removedItems); }
        }

        /// <summary>
        /// Считает текущее содержимое коллекции неизменённым
        /// </summary>
        public void ResetToNonChanges()
        {
            addedItems.Clear();
            changedItems.Clear();
            removedItems.Clear();
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Track(item);
        }

        protected override void SetItem(int index, T item)
        {
            Untrack(this[index]);
            base.SetItem(index, item);
            Track(item);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            Untrack(item);
        }

        protected override void ClearItems()
        {
            var items = new List<T>(this);
            base.ClearItems();
            foreach (T item in items)
            {
                Untrack(item);
            }
        }

        private void Track(T item)
        {
            addedItems.Add(item);
            changedItems.Add(item);
            var notifier = item as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged += Item_PropertyChanged;
            }
        }

        private void Untrack(T item)
        {
            var notifier = item as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged -= Item_PropertyChanged;
            }
            changedItems.Remove(item);
            if (!addedItems.Remove(item))
            {
                removedItems.Add(item);
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var item = (T) sender;
            if (!changedItems.Contains(item))
            {
                changedItems.Add(item);
            }
        }
    }
}
