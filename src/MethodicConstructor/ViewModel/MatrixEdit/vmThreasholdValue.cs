using MethodicDescriptionLib;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel.MatrixEdit
{
    /// <summary>
    /// Порог (положительный или отрицательный) столбца условий матрицы
    /// </summary>
    public class vmThreasholdValue : ViewModelBase
    {
        private readonly MethodicDescription methodic;
        private readonly ThreasholdValueDescription threasholdValueDescription;
        private bool isUse;

        public vmThreasholdValue(MethodicDescription methodic, ThreasholdValueDescription value)
        {
            this.methodic = methodic;
            threasholdValueDescription = value ?? new ThreasholdValueDescription();
            isUse = value != null;
        }

        /// <summary>
        /// Используется ли порог
        /// </summary>
        public bool IsUse
        {
            get { return isUse; }
            set
            {
                isUse = value;
                OnPropertyChanged("IsUse");
            }
        }

        /// <summary>
        /// Описание порога; null, пока порог не используется
        /// </summary>
        public ThreasholdValueDescription ThreasholdValueDescription
        {
            get { return isUse ? threasholdValueDescription : null; }
        }
    }
}
