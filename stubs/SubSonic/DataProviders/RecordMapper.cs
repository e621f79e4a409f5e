// Stand-in for the SubSonic ORM: how an entity class maps to its table (columns are its properties).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Reflection;

namespace SubSonic.DataProviders
{
    /// <summary>
    /// Соответствие класса записи и таблицы: таблица названа как класс, столбцы - как его открытые
    /// свойства простых типов, доступные для чтения и записи; ключ - столбец Id
    /// </summary>
    public static class RecordMapper
    {
        /// <summary>
        /// Имя ключевого столбца
        /// </summary>
        public const string KeyColumn = "Id";

        /// <summary>
        /// Свойства класса, хранимые в столбцах таблицы
        /// </summary>
        public static List<PropertyInfo> GetColumns(Type recordType)
        {
            return recordType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && IsSimple(p.PropertyType))
                .ToList();
        }

        /// <summary>
        /// Создаёт запись из текущей строки; после заполнения запись считается неизменённой
        /// </summary>
        public static object Read(DbDataReader reader, Type recordType)
        {
            object record = Activator.CreateInstance(recordType);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                PropertyInfo property = recordType.GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(record, FromDbValue(reader.GetValue(i), property.PropertyType), null);
                }
            }
            AcceptChanges(record);
            return record;
        }

        /// <summary>
        /// Значение столбца для параметра команды: перечисления хранятся как int, null - как DBNull
        /// </summary>
        public static object ToDbValue(object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }
            if (value.GetType().IsEnum)
            {
                return Convert.ToInt32(value);
            }
            return value;
        }

        /// <summary>
        /// Значение столбца, приведённое к типу свойства
        /// </summary>
        public static object FromDbValue(object value, Type propertyType)
        {
            Type type = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
            if (value == null || value == DBNull.Value)
            {
                return propertyType.IsValueType && Nullable.GetUnderlyingType(propertyType) == null ? Activator.CreateInstance(propertyType) : null;
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, Convert.ToInt32(value));
            }
            return Convert.ChangeType(value, type);
        }

        /// <summary>
        /// Отмечает запись как совпадающую с хранимой (если запись отслеживает изменения)
        /// </summary>
        public static void AcceptChanges(object record)
        {
            IChangeTracking tracking = record as IChangeTracking;
            if (tracking != null)
            {
                tracking.AcceptChanges();
            }
        }

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
        }
    }
}
