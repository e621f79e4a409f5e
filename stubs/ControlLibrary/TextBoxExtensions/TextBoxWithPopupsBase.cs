// Stand-in for the ControlLibrary library: a text box that shows its input error message while the input is invalid.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ControlLibrary.TextBoxExtensions
{
    /// <summary>
    /// Поле ввода с сообщением об ошибке ввода (подсказка и красная рамка)
    /// </summary>
    public class TextBoxWithPopupsBase : TextBox
    {
        public static readonly DependencyProperty InputErrorMessageProperty = DependencyProperty.Register("InputErrorMessage", typeof(string), typeof(TextBoxWithPopupsBase),
            new PropertyMetadata(null));

        /// <summary>
        /// Сообщение, показываемое при неверном вводе
        /// </summary>
        public string InputErrorMessage
        {
            get { return (string) GetValue(InputErrorMessageProperty); }
            set { SetValue(InputErrorMessageProperty, value); }
        }

        /// <summary>
        /// Проверка введённого текста
        /// </summary>
        protected virtual bool IsInputValid(string text)
        {
            return true;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (IsInputValid(Text))
            {
                ClearValue(ToolTipProperty);
                ClearValue(BorderBrushProperty);
            }
            else
            {
                ToolTip = InputErrorMessage;
                BorderBrush = Brushes.Red;
            }
        }
    }
}
