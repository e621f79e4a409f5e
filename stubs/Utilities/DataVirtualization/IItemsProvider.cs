// Stand-in for the Utilities library: the contract of the sources that fill a VirtualizingCollection.
using System.Collections.Generic;

namespace Utilities.DataVirtualization
{
    /// <summary>
    /// Источник элементов для VirtualizingCollection.
    /// </summary>
    public interface IItemsProvider<T>
    {
        /// <summary>
        /// Элементы источника начиная с startIndex, не более count штук
        /// </summary>
        IList<T> FetchRange(int startIndex, int count);
    }
}
