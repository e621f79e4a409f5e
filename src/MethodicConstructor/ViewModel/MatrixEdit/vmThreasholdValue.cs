using DataAccess.Enums;
using MethodicDescriptionLib;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel.MatrixEdit
{
    /// <summary>
    /// Порог (положительный или отрицательный) столбца условий матрицы
    /// </summary>
    public class vmThreasholdValue : ViewModelBase
    {
        private readonly ThreasholdValueDescription threasholdValueDescription;
        private bool isUse;

        /// <summary>
        /// Порог столбца условий
        /// </summary>
        /// <param name="methodic">Методика</param>
        /// <param name="value">Описание порога; null - порог не используется</param>
        public vmThreasholdValue(MethodicDescription methodic, ThreasholdValueDescription value)
        {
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
        /// Источник порога
        /// </summary>
        public E_ThreasholdSourceType SourceType
        {
            get { return (E_ThreasholdSourceType)threasholdValueDescription.SourceType; }
            set
            {
                threasholdValueDescription.SourceType = (int)value;
                OnPropertyChanged("SourceType");
            }
        }

        /// <summary>
        /// Значение порога: число, либо обозначение параметра серии или результата функции расчёта
        /// </summary>
        public string Value
        {
            get { return threasholdValueDescription.Value; }
            set
            {
                threasholdValueDescription.Value = value;
                OnPropertyChanged("Value");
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
