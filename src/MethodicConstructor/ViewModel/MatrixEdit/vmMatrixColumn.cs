using Utilities.MVVM;

namespace MethodicConstructor.ViewModel.MatrixEdit
{
    /// <summary>
    /// Колонка матрицы
    /// </summary>
    public abstract class vmMatrixColumn : ViewModelBase
    {
        #region Свойства

        /// <summary>
        /// Наименование колонки
        /// </summary>
        public abstract string Name
        {
            // Used as the column header text; may be empty when the description lacks data.
            get;
        }

        /// <summary>
        /// Индекс колонки в коллекции
        /// </summary>
        private int index;

        /// <summary>
        /// Индекс колонки в коллекции
        /// </summary>
        public int Index
        {
            // Position of the column in its owning collection; nothing here keeps it updated when
            // columns are added or removed.
            get { return index; }
            set { index = value; }
        }

        #endregion
    }
}
