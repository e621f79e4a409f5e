/*
 * Thin wrappers over MessageDialog that show every message under the fixed AppName caption, so
 * callers pass only the text.
 */
using ControlLibrary.Popups.MessageBox;

namespace MethodicConstructor.Helpers
{
    public  class MCDialogs
    {

        public static readonly string AppName = "Разработка методик";

        public static void ShowInfo(string info)
        {
            MessageDialog.ShowInfo(info, AppName);
        }

        public static void ShowWarning(string warning)
        {
            MessageDialog.ShowWarning(warning, AppName);
        }

        public static void ShowError(string error)
        {
            MessageDialog.ShowWarning(error, AppName);
        }

        /// <summary>
        /// Returns the answer that AskQuestion reports for the question.
        /// </summary>
        public static bool ShowYesNo(string question)
        {
            return MessageDialog.AskQuestion(question, AppName);
        }

    }
}
