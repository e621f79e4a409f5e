// Stand-in for the ControlLibrary library: the program's message boxes (through the framework's MessageBox).
using System.Windows;

namespace ControlLibrary.Popups.MessageBox
{
    /// <summary>
    /// Сообщения пользователю
    /// </summary>
    public static class MessageDialog
    {
        public static void ShowInfo(string text, string caption)
        {
            System.Windows.MessageBox.Show(text, caption, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static void ShowWarning(string text, string caption)
        {
            System.Windows.MessageBox.Show(text, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Вопрос с ответами "Да" / "Нет"; true, если выбрано "Да"
        /// </summary>
        public static bool AskQuestion(string text, string caption)
        {
            return System.Windows.MessageBox.Show(text, caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }
    }
}
