using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Базовый класс описаний методики: уведомление об изменении свойств.
    /// Описание хранится через DataContractSerializer; общие объекты сохраняются по ссылке.
    /// </summary>
    [DataContract(IsReference = true)]
    public abstract class DescriptionBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Записывает значение в поле и сообщает об изменении, если значение изменилось
        /// </summary>
        protected bool Set<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
