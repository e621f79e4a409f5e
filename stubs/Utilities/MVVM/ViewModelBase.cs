// Stand-in for the Utilities library: the base of every view model (property change notification).
using System;
using System.ComponentModel;
using System.Dynamic;
using System.Linq.Expressions;

namespace Utilities.MVVM
{
    /// <summary>
    /// Базовый класс моделей представления
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Имя свойства берётся из выражения вида o => o.Property
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T, object>> property)
        {
            var body = property.Body;
            var unary = body as UnaryExpression;
            if (unary != null)
            {
                body = unary.Operand;
            }
            OnPropertyChanged(((MemberExpression) body).Member.Name);
        }

        /// <summary>
        /// Вызов без параметра типа: имя свойства читается через динамический объект
        /// </summary>
        protected void OnPropertyChanged(Func<dynamic, object> property)
        {
            var reader = new PropertyNameReader();
            property(reader);
            OnPropertyChanged(reader.Name);
        }

        private class PropertyNameReader : DynamicObject
        {
            public string Name { get; private set; }

            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                Name = binder.Name;
                result = this;
                return true;
            }
        }
    }
}
