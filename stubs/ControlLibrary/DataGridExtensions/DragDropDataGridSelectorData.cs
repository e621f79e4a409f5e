// Stand-in for the ControlLibrary library: the rows dragged out of a grid (both the drag format and the value).
using System.Collections;

namespace ControlLibrary.DataGridExtensions
{
    /// <summary>
    /// Перетаскиваемые строки таблицы
    /// </summary>
    public class DragDropDataGridSelectorData
    {
        private readonly IEnumerable dataObjects;

        public DragDropDataGridSelectorData(IEnumerable dataObjects)
        {
            this.dataObjects = dataObjects;
        }

        /// <summary>
        /// Объекты перетаскиваемых строк
        /// </summary>
        public IEnumerable DataObjects
        {
            get { return dataObjects; }
        }
    }
}
