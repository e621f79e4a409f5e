// Stand-in for the ControlLibrary library: a text box bound to the main-language field of a two-language pair.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ControlLibrary.SpecialControls
{
    /// <summary>
    /// Поле ввода, привязанное к свойству основного языка ("Путь1") или, если основной язык второй,
    /// к его паре ("Путь2")
    /// </summary>
    public class LocalizationTextBox : TextBox
    {
        public static readonly DependencyProperty LocalizePropertyPathProperty = DependencyProperty.Register("LocalizePropertyPath", typeof(string), typeof(LocalizationTextBox),
            new PropertyMetadata(null, OnLocalizePropertyPathChanged));

        /// <summary>
        /// Путь к свойству первого языка
        /// </summary>
        public string LocalizePropertyPath
        {
            get { return (string) GetValue(LocalizePropertyPathProperty); }
            set { SetValue(LocalizePropertyPathProperty, value); }
        }

        private static void OnLocalizePropertyPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LocalizationTextBox textBox = (LocalizationTextBox) d;
            string path = (string) e.NewValue;
            if (String.IsNullOrEmpty(path))
            {
                BindingOperations.ClearBinding(textBox, TextProperty);
                return;
            }
            if (LocalizationControls.MainLanguage == E_VisibleLanguage.Language2 && path.EndsWith("1"))
            {
                path = path.Substring(0, path.Length - 1) + "2";
            }
            textBox.SetBinding(TextProperty, new Binding(path) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        }
    }
}
