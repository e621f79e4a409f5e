// Stand-in for the Utilities library: a bindable read-only list filled from an items provider.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Utilities.DataVirtualization
{
    /// <summary>
    /// Список элементов источника для привязки. Элементы читаются из источника при первом обращении
    /// и перечитываются методом Refresh.
    /// </summary>
    public class VirtualizingCollection<T> : IList<T>, IList, INotifyCollectionChanged
    {
        private readonly IItemsProvider<T> itemsProvider;
        private List<T> items;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public VirtualizingCollection(IItemsProvider<T> itemsProvider)
        {
            this.itemsProvider = itemsProvider;
        }

        /// <summary>
        /// Перечитывает элементы из источника
        /// </summary>
        public void Refresh()
        {
            Load();
            var handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        private void Load()
        {
            // Всё сразу одним чтением: отдельный запрос числа элементов читал бы источник ещё раз
            items = new List<T>(itemsProvider.FetchRange(0, int.MaxValue));
        }

        private List<T> Items
        {
            get
            {
                if (items == null)
                {
                    Load();
                }
                return items;
            }
        }

        #region IList<T>

        public T this[int index]
        {
            get { return Items[index]; }
            set { throw new NotSupportedException(); }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public int IndexOf(T item)
        {
            return Items.IndexOf(item);
        }

        public bool Contains(T item)
        {
            return Items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            Items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(T item)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IList

        object IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        bool IList.IsFixedSize
        {
            get { return true; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        int IList.IndexOf(object value)
        {
            return value is T ? IndexOf((T) value) : -1;
        }

        bool IList.Contains(object value)
        {
            return value is T && Contains((T) value);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection) Items).CopyTo(array, index);
        }

        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
