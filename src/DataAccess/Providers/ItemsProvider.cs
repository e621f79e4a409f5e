/*
 * Serves pages of a table's records that pass a fixed condition, through IItemsProvider. The
 * methodic variant passes every methodic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DataAccess.Entities;
using Utilities.DataVirtualization;

namespace DataAccess.Providers
{
    /// <summary>
    /// Источник записей таблицы, удовлетворяющих условию, в порядке Id
    /// </summary>
    public class ItemsProvider<T> : IItemsProvider<T> where T : ActiveRecord<T>, new()
    {
        private readonly Func<T, bool> filter;

        public ItemsProvider(Expression<Func<T, bool>> where)
        {
            // The expression is compiled once here, and a null expression throws at this call.
            filter = where.Compile();
        }

        public IList<T> FetchRange(int startIndex, int count)
        {
            // Each page re-reads All() from the start and tests each record with the delegate. For
            // example, startIndex 20 and count 10 yield the 21st to 30th matches, or fewer near
            // the end.
            return ActiveRecord<T>.All().Where(filter).Skip(startIndex).Take(count).ToList();
        }
    }

    /// <summary>
    /// Источник всех методик
    /// </summary>
    public class MethodicForDevItemsProvider : ItemsProvider<Methodic>
    {
        public MethodicForDevItemsProvider()
            : base(o => true)
        {
        }
    }
}
