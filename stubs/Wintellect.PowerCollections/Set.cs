// Stand-in for the Wintellect.PowerCollections library: an unordered set of distinct items.
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    /// <summary>
    /// Множество различных элементов (сравнение по Equals)
    /// </summary>
    public class Set<T>
    {
        private readonly HashSet<T> items = new HashSet<T>();

        /// <summary>
        /// Добавляет элемент; false, если он уже был в множестве
        /// </summary>
        public bool Add(T item)
        {
            return items.Add(item);
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }
    }
}
