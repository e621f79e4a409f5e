// Stand-in for the CommonLib library: the workspace that shows, edits and saves the program's settings.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Windows;
using System.Windows.Input;
using Utilities.MVVM;

namespace CommonLib
{
    /// <summary>
    /// Редактирование настроек программы
    /// </summary>
    public class vmSettingsEdit : MultiViewWorkspace<viewSettingsEdit>
    {
        private readonly ApplicationSettingsBase settings;
        private readonly string configFilePath;
        private readonly List<vmSettingValue> values = new List<vmSettingValue>();

        public vmSettingsEdit(Configuration config, ApplicationSettingsBase settings)
        {
            this.settings = settings;
            configFilePath = config.FilePath;
            DisplayName = "Настройки";
            foreach (SettingsProperty property in settings.Properties)
            {
                values.Add(new vmSettingValue(property, settings[property.Name]));
            }
            values.Sort(delegate(vmSettingValue a, vmSettingValue b) { return String.Compare(a.Name, b.Name, StringComparison.Ordinal); });
        }

        #region Properties

        /// <summary>
        /// Файл пользовательских настроек
        /// </summary>
        public string ConfigFilePath
        {
            get { return configFilePath; }
        }

        /// <summary>
        /// Все настройки
        /// </summary>
        public List<vmSettingValue> Values
        {
            get { return values; }
        }

        public ICommand SaveCommand
        {
            get { return new ObjectRelayCommand(o => Save()); }
        }

        #endregion

        /// <summary>
        /// Переводит изменённые значения в типы настроек и сохраняет их
        /// </summary>
        private void Save()
        {
            Dictionary<vmSettingValue, object> changed = new Dictionary<vmSettingValue, object>();
            foreach (vmSettingValue value in values)
            {
                if (!value.IsChanged)
                {
                    continue;
                }
                try
                {
                    changed.Add(value, value.ConvertValue());
                }
                catch (Exception)
                {
                    MessageBox.Show(String.Format("Значение \"{0}\" не подходит для настройки {1}", value.Value, value.Name), "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
            foreach (KeyValuePair<vmSettingValue, object> pair in changed)
            {
                settings[pair.Key.Name] = pair.Value;
                pair.Key.AcceptValue();
            }
            settings.Save();
        }
    }

    /// <summary>
    /// Одна настройка: имя и значение в виде текста
    /// </summary>
    public class vmSettingValue
    {
        private readonly SettingsProperty property;
        private string savedValue;

        public vmSettingValue(SettingsProperty property, object value)
        {
            this.property = property;
            savedValue = value == null ? String.Empty : TypeDescriptor.GetConverter(property.PropertyType).ConvertToInvariantString(value);
            Value = savedValue;
        }

        public string Name
        {
            get { return property.Name; }
        }

        public string Value { get; set; }

        internal bool IsChanged
        {
            get { return Value != savedValue; }
        }

        internal object ConvertValue()
        {
            return TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(Value);
        }

        internal void AcceptValue()
        {
            savedValue = Value;
        }
    }
}
