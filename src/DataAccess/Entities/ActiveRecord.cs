using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace DataAccess.Entities
{
    /// <summary>
    /// Запись таблицы базы данных. Таблица названа как класс записи, столбцы - как её свойства;
    /// Id выдаёт база при первом сохранении. Выборки читают таблицу и отбирают записи в памяти.
    /// </summary>
    public abstract class ActiveRecord<T> : INotifyPropertyChanged, IChangeTracking where T : ActiveRecord<T>, new()
    {
        private long id;
        private readonly HashSet<string> changedColumns = new HashSet<string>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Идентификатор записи (0 - запись ещё не сохранена)
        /// </summary>
        public long Id
        {
            get { return id; }
            set { SetValue(ref id, value, "Id"); }
        }

        #region Выборки

        /// <summary>
        /// Все записи таблицы в порядке Id
        /// </summary>
        public static List<T> All()
        {
            return MethodicConstructorDB.DefaultProvider.Load<T>();
        }

        /// <summary>
        /// Первая запись, удовлетворяющая условию, или null
        /// </summary>
        public static T SingleOrDefault(Expression<Func<T, bool>> expression)
        {
            return All().FirstOrDefault(expression.Compile());
        }

        /// <summary>
        /// Первая запись, удовлетворяющая условию, или новая несохранённая запись
        /// </summary>
        public static T SingleOrNew(Expression<Func<T, bool>> expression)
        {
            T record = SingleOrDefault(expression);
            return record != null ? record : new T();
        }

        /// <summary>
        /// Есть ли запись, удовлетворяющая условию
        /// </summary>
        public static bool Exists(Expression<Func<T, bool>> expression)
        {
            return SingleOrDefault(expression) != null;
        }

        /// <summary>
        /// Удаляет записи, удовлетворяющие условию; возвращает их число
        /// </summary>
        public static int Delete(Expression<Func<T, bool>> expression)
        {
            List<long> ids = All().Where(expression.Compile()).Select(o => o.Id).ToList();
            return MethodicConstructorDB.DefaultProvider.Delete(typeof(T).Name, ids);
        }

        #endregion

        #region Запись

        /// <summary>
        /// Добавляет запись (Id = 0) или записывает в сохранённую столбцы, изменённые после чтения или сохранения
        /// </summary>
        public void Save()
        {
            if (id == 0)
                MethodicConstructorDB.DefaultProvider.Insert(this);
            else
                MethodicConstructorDB.DefaultProvider.Update(this, changedColumns);
        }

        /// <summary>
        /// Удаляет запись из таблицы
        /// </summary>
        public void Delete()
        {
            MethodicConstructorDB.DefaultProvider.Delete(typeof(T).Name, new List<long> { id });
        }

        /// <summary>
        /// Изменялась ли запись после чтения или сохранения
        /// </summary>
        public bool IsDirty()
        {
            return changedColumns.Count > 0;
        }

        #endregion

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Присваивает значение столбца; при изменении отмечает столбец изменённым и сообщает об этом
        /// </summary>
        protected void SetValue<TValue>(ref TValue field, TValue value, string propertyName)
        {
            if (!EqualityComparer<TValue>.Default.Equals(field, value))
            {
                field = value;
                changedColumns.Add(propertyName);
                OnPropertyChanged(propertyName);
            }
        }

        bool IChangeTracking.IsChanged
        {
            get { return changedColumns.Count > 0; }
        }

        void IChangeTracking.AcceptChanges()
        {
            changedColumns.Clear();
        }

        /// <summary>
        /// Сохранённые записи равны, если это одна строка одной таблицы; несохранённая равна только себе
        /// </summary>
        public override bool Equals(object obj)
        {
            T other = obj as T;
            if (other == null || other.GetType() != GetType())
                return false;
            return id == 0 ? ReferenceEquals(this, other) : id == other.Id;
        }

        /// <summary>
        /// Один код на таблицу: Id записи меняется при первом сохранении
        /// </summary>
        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }
    }
}
