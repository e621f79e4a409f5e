// Stand-in for the ControlLibrary library: a text box for a number within MinValue..MaxValue.
using System;
using System.Globalization;
using System.Windows;

namespace ControlLibrary.TextBoxExtensions
{
    /// <summary>
    /// Поле ввода числа из диапазона MinValue..MaxValue. При потере фокуса неверный текст
    /// заменяется ближайшей границей диапазона или последним верным значением
    /// </summary>
    public class NumericBox : TextBoxWithPopupsBase
    {
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(NumericBox),
            new PropertyMetadata(double.MinValue));

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(NumericBox),
            new PropertyMetadata(double.MaxValue));

        private string lastValidText;

        public double MinValue
        {
            get { return (double) GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public double MaxValue
        {
            get { return (double) GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        protected override bool IsInputValid(string text)
        {
            double value;
            bool isValid = TryParse(text, out value) && value >= MinValue && value <= MaxValue;
            if (isValid)
            {
                lastValidText = text;
            }
            return isValid;
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            if (IsInputValid(Text))
            {
                return;
            }
            double value;
            if (!TryParse(Text, out value))
            {
                if (lastValidText != null)
                {
                    Text = lastValidText;
                    return;
                }
                value = 0;
            }
            Text = Math.Min(Math.Max(value, MinValue), MaxValue).ToString(Culture);
        }

        /// <summary>
        /// Культура, с которой привязка преобразует текст
        /// </summary>
        private CultureInfo Culture
        {
            get { return Language.GetSpecificCulture(); }
        }

        private bool TryParse(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, Culture, out value);
        }
    }
}
