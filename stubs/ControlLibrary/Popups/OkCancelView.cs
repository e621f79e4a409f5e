// Stand-in for the ControlLibrary library: the OK / Cancel button bar of dialog windows.
using System.Windows;
using System.Windows.Controls;

namespace ControlLibrary.Popups
{
    /// <summary>
    /// Кнопки "ОК" и "Отмена" модального окна: задают его DialogResult
    /// </summary>
    public class OkCancelView : UserControl
    {
        /// <summary>
        /// Стиль кнопки "ОК" (задаётся приложением)
        /// </summary>
        public static Style OkButtonStyle { get; set; }

        /// <summary>
        /// Стиль кнопки "Отмена" (задаётся приложением)
        /// </summary>
        public static Style CancelButtonStyle { get; set; }

        public OkCancelView()
        {
            Button okButton = new Button { Content = "ОК", IsDefault = true, Style = OkButtonStyle, Margin = new Thickness(2) };
            Button cancelButton = new Button { Content = "Отмена", IsCancel = true, Style = CancelButtonStyle, Margin = new Thickness(2) };
            okButton.Click += delegate { CloseWindow(true); };
            cancelButton.Click += delegate { CloseWindow(false); };
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            panel.Children.Add(okButton);
            panel.Children.Add(cancelButton);
            Content = panel;
        }

        private void CloseWindow(bool result)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                window.DialogResult = result;
            }
        }
    }
}
